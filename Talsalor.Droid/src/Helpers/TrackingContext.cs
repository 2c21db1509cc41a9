using Segment.Model;

namespace Talsalor.Droid.Helpers
{
	/// <summary>
	/// The analytics context of this platform; Setup makes it the shared one.
	/// </summary>
	public class TrackingContext : Context
	{
		public TrackingContext()
		{
			this["os"] = "Android " + Android.OS.Build.VERSION.Release;
		}

		public static Context Instance
		{
			get { return TalsalorTrackingContext.Instance; }
		}
	}
}
