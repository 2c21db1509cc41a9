/*
 * Exposes the loaded assemblies of the current app domain through IAppDomain, each wrapped in an
 * AssemblyWrapper.
 */
using System;
using System.Collections.Generic;

namespace Talsalor.Startup
{
	public class AppDomainWrapperInstance : IAppDomain
	{
		/// <summary>
		/// Builds a new list on each call, so assemblies loaded later appear in later results.
		/// </summary>
		IList<IAssembly> IAppDomain.GetAssemblies()
		{
			var assemblies = new List<IAssembly>();
			foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
			{
				assemblies.Add(new AssemblyWrapper(assembly));
			}
			return assemblies;
		}
	}
}
