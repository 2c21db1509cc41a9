using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.App;
using Android.OS;

using System;

namespace Talsalor.Droid.Views
{
	/// <summary>
	/// Raises BackStackChanged with the current back stack depth each time the fragment manager
	/// reports a change; the activity is passed as sender.
	/// </summary>
	internal class BackStackListener<TViewModel> : Java.Lang.Object, Android.Support.V4.App.FragmentManager.IOnBackStackChangedListener where TViewModel : Cirrious.MvvmCross.ViewModels.MvxViewModel
	{
		private readonly Activity activity;
		public BackStackListener(Activity activity)
		{
			this.activity = activity;
		}
		public void OnBackStackChanged()
		{
			if (BackStackChanged != null)
			{
				// Only FragmentActivity and ActionBarActivity expose SupportFragmentManager here;
				// any other activity type raises no event.
				if (activity is FragmentActivity)
				{
					var eventArgs = new BackStackEventArgs
							            {
											BackStackCount = ((FragmentActivity)activity).SupportFragmentManager.BackStackEntryCount
							            };

					BackStackChanged(activity, eventArgs);
				}
				else if (activity is ActionBarActivity)
				{
					var eventArgs = new BackStackEventArgs
							            {
											BackStackCount = ((ActionBarActivity)activity).SupportFragmentManager.BackStackEntryCount
							            };

					BackStackChanged(activity, eventArgs);
				}
			}
		}

		public event EventHandler<BackStackEventArgs> BackStackChanged;
	}
}
