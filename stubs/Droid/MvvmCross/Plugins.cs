// Stand-in for MvvmCross 3's Android plugins (File, DownloadCache) and the namespaces the app imports but takes nothing from (see README).

namespace Cirrious.MvvmCross.Plugins.File.Droid
{
	public class MvxAndroidFileStore : MvxFileStore { }

	public class Plugin { }
}

namespace Cirrious.MvvmCross.Plugins.DownloadCache.Droid
{
	public class Plugin { }
}

namespace Cirrious.MvvmCross.Plugins.DownloadCache
{
	/// <summary>Named by LinkerPleaseInclude only.</summary>
	public class MvxDynamicImageHelper<T> where T : class { }
}

namespace Cirrious.CrossCore.Ioc { internal static class Namespace { } }
namespace Cirrious.MvvmCross.Binding.Attributes { internal static class Namespace { } }
namespace Cirrious.MvvmCross.Droid.Views.Attributes { internal static class Namespace { } }
namespace Cirrious.MvvmCross.Droid.Fragging.Presenters { internal static class Namespace { } }
