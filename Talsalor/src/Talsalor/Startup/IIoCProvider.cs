using System;
using System.Collections.Generic;

namespace Talsalor.Startup
{
    /// <summary>
    /// Uniform implementation of an IoC Resolver/Provider that can be used across all
    /// platforms
    /// </summary>
    public interface IIoCProvider
    {
        /// <summary>
        /// When named is null, the default registration is resolved.
        /// </summary>
        T Resolve<T>(string named = null);
        IEnumerable<T> ResolveAll<T>();
        /// <summary>
        /// Returns types, not instances, implementing T.
        /// </summary>
        IEnumerable<Type> ResolveImplementors<T>();
    }
}
