using System.Collections.Generic;
using System.Reflection;

namespace Talsalor.Startup
{
    /// <summary>
    /// Abstraction around Assemblies that allow for better portability
    /// </summary>
    public interface IAssembly
    {
        /// <summary>
        /// Declared types drive registration by reflection at startup.
        /// </summary>
        string GetName();
        List<TypeInfo> DeclaredTypes { get; }
    }
}
