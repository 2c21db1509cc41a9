/*
 * Empty MvxPluginBootstrapAction whose type argument selects the File plugin loader.
 */
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.File;

namespace ParentApp.Droid.Bootstrap
{
    public class FilePluginBootstrap : MvxPluginBootstrapAction<PluginLoader>
    {
    }
}
