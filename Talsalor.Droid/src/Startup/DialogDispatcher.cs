/*
 * Shows an alert on the activity that is topmost at the moment of the call, found through the
 * MvvmCross service locator. Its single positive button runs the supplied retry action when
 * tapped.
 */
using System;
using Android.App;
using Cirrious.MvvmCross.Droid.Platform;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Talsalor.Startup;

namespace Talsalor.Droid.Startup
{
	internal class DialogDispatcher : IDialogDispatcher
	{
		#region IDialogDispatcher implementation

		public void ShowDialog(string title, string message, string button, Action retryAction)
		{
			var activity = Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
			var builder = new AlertDialog.Builder(activity);
			builder.SetTitle(title);
			builder.SetMessage(message);
			builder.SetPositiveButton(button, (sender, args) =>
				{
					retryAction();
				});

			builder.Create().Show();
		}

		#endregion
	}
}
