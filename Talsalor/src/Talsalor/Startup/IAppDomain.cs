using System.Collections.Generic;

namespace Talsalor.Startup
{
    /// <summary>
    /// Abstraction around App Domains that allows for better portability.
    /// </summary>
    public interface IAppDomain
    {
        /// <summary>
        /// Lets startup scan assemblies without a platform-specific AppDomain.
        /// </summary>
        IList<IAssembly> GetAssemblies();
    }
}
