/*
 * Empty MvxPluginBootstrapAction whose type argument selects the DownloadCache plugin loader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.DownloadCache;

namespace ParentApp.Droid.Bootstrap
{
    public class DownloadCachePluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
