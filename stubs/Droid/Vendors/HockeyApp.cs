// Stand-in for the HockeyApp SDK: crash reporting registers and nothing is ever sent (see README).
namespace HockeyApp.Android
{
	public class CrashManagerListener : Java.Lang.Object
	{
		public virtual bool ShouldAutoUploadCrashes() { return false; }
	}

	public static class CrashManager
	{
		public static void Register(global::Android.Content.Context context, string appIdentifier, CrashManagerListener listener) { }
	}
}

