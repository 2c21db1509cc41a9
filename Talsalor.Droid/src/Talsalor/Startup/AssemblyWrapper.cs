/*
 * Adapts a reflection Assembly to IAssembly, exposing its full display name and the types it
 * defines.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Talsalor.Startup
{
	public class AssemblyWrapper : IAssembly
	{
		private Assembly m_Assembly;

		public AssemblyWrapper(Assembly assembly)
		{
			m_Assembly = assembly;
		}

		public string GetName()
		{
			return m_Assembly.GetName().ToString();
		}

		/// <summary>
		/// Copies DefinedTypes into a new list on every read.
		/// </summary>
		public List<TypeInfo> DeclaredTypes
		{
			get { return m_Assembly.DefinedTypes.ToList(); }
		}
	}

}
