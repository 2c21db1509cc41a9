/*
 * MvvmCross bootstrap action that loads the Json plugin through its PluginLoader.
 */
using Cirrious.MvvmCross.ViewModels;
using MvvmCross.Plugins.Json;
using MvvmCross.Platform.Plugins;

namespace Talsalor.Droid.Bootstrap
{
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<global::MvvmCross.Plugins.Json.PluginLoader>
    {
    }
}
