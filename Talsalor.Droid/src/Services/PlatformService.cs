/*
 * Reports the platform, the Android release string and the installed app version, reading the
 * version from the package manager on each access.
 */
using Android.Content.PM;

namespace Talsalor.Droid.Services
{
	internal class PlatformService : IPlatformService
	{
		#region IPlatformService implementation

		public SystemInfo SystemInfo
		{
			get
			{
				var context = Android.App.Application.Context;
                // Flags 0 asks only for basic package info, which includes the version name.
                var packageInfo = context.PackageManager.GetPackageInfo("com.talsalor.parentapp", 0);
                return new SystemInfo
                {
                    Platform = PlatformType.ANDROID,
                    PlatformVersion = Android.OS.Build.VERSION.Release,
                    AppVersion = packageInfo.VersionName
                };
			}
		}

		#endregion
	}
}
