// Stand-in for the Facebook SDK binding (Xamarin.Facebook): no network; nobody is ever logged in (see README).
using System.Collections.Generic;
using Android.Content;

namespace Xamarin.Facebook
{
	public static class FacebookSdk
	{
		public static void SdkInitialize(Context applicationContext) { }

		public static string GetApplicationSignature(Context context) { return null; }
	}

	public class AccessToken : Java.Lang.Object
	{
		/// <summary>
		/// Always null here, so every user counts as logged out; the real SDK returns the token of
		/// the user who is logged in.
		/// </summary>
		public static AccessToken CurrentAccessToken { get { return null; } }
	}

	public class Profile : Java.Lang.Object { }

	public class FacebookException : Java.Lang.Exception { }

	public interface ICallbackManager
	{
		bool OnActivityResult(int requestCode, int resultCode, Intent data);
	}

	public static class CallbackManagerFactory
	{
		sealed class CallbackManager : Java.Lang.Object, ICallbackManager
		{
			/// <summary>
			/// Always false here; the real callback manager returns true when it handled the result
			/// of a login it started.
			/// </summary>
			public bool OnActivityResult(int requestCode, int resultCode, Intent data) { return false; }
		}

		public static ICallbackManager Create() { return new CallbackManager(); }
	}
}

namespace Xamarin.Facebook.Login
{
	/// <summary>The login screen never opens, so no result ever comes back.</summary>
	public class LoginManager : Java.Lang.Object
	{
		public static LoginManager Instance { get; } = new LoginManager();

		public void LogInWithReadPermissions(Android.Support.V4.App.Fragment fragment, ICollection<string> permissions) { }
	}
}

namespace Xamarin.Facebook.AppEvents
{
	public static class AppEventsLogger
	{
		public static void ActivateApp(Context context) { }

		public static void DeactivateApp(Context context) { }
	}
}

namespace Xamarin.Facebook.Share.Widget
{
	public class ShareDialog : Java.Lang.Object { }
}

