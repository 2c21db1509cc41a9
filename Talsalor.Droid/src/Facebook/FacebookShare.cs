using Android.App;
using Android.OS;

namespace Talsalor.Droid.Facebook
{
    /// <summary>
    /// Shares posts to Facebook for an activity and tells the outcome through its events.
    /// </summary>
    public class FacebookShare
    {
        readonly Activity activity;

        public event ShareSuccess Success;
        public event ShareCancelled Cancelled;
        public event ShareError Error;

        public FacebookShare(Activity activity, Bundle savedInstanceState)
        {
            this.activity = activity;
        }

        public void Share(FacebookPost post)
        {
            // The SDK here has no share dialog, so every share ends as cancelled.
            if (Cancelled != null)
                Cancelled(this);
        }
    }
}
