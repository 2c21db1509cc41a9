/*
 * Launcher activity that shows the SplashScreen layout in portrait while MvvmCross setup runs;
 * NoHistory keeps it off the back stack once the first view opens.
 */
using Android.App;
using Android.Content.PM;
using Cirrious.MvvmCross.Droid.Views;
using Android.OS;
using Android.Media;
using Android.Content;

namespace Talsalor.Droid
{
	[Activity(Label = "@string/talsalor_app_name", 
		 MainLauncher = true, 
		 Icon = "@drawable/ic_launcher",
		 Theme = "@style/Theme.Splash",
		 NoHistory = true,
		 ScreenOrientation = ScreenOrientation.Portrait)]
	public class SplashScreen : MvxSplashScreenActivity
	{
		public SplashScreen()
			: base(Resource.Layout.SplashScreen)
		{
		}
	}
}
