// Stand-in for MvvmCross's Json plugin (MvvmCross.Plugins.Json) and the plugin bootstrap base it is loaded by (see README).
using System;
using Cirrious.CrossCore.Plugins;

namespace MvvmCross.Plugins.Json
{
	/// <summary>Nothing resolves the plugin's JSON converter, so loading registers nothing.</summary>
	public class PluginLoader : IMvxPluginLoader
	{
		public static PluginLoader Instance { get; } = new PluginLoader();

		public void EnsureLoaded() { }
	}

	public class MvxDateTimeJsonConverter
	{
		public bool CanConvert(Type objectType) { return objectType == typeof(DateTime); }
	}

	public class MvxEnumJsonConverter
	{
		public bool CanConvert(Type objectType) { return objectType.IsEnum; }
	}
}

namespace MvvmCross.Platform.Plugins
{
	public class MvxPluginBootstrapAction<TPluginLoader> : Cirrious.CrossCore.Plugins.MvxPluginBootstrapAction<TPluginLoader>
		where TPluginLoader : IMvxPluginLoader, new()
	{
	}
}
