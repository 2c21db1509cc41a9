// Stand-in for the Toasts plugin (Plugin.Toasts): a notification is an Android toast on the activity in front (see README).
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Widget;

namespace Plugin.Toasts
{
	public enum ToastNotificationType { Warning }

	public interface IToastNotificator
	{
		Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration);
	}

	/// <summary>Shows "title description" as a toast; the result is false, as for a toast nobody tapped.</summary>
	public class ToastNotificatorImplementation : IToastNotificator
	{
		static Activity activity;

		public static void Init(Activity activity) { ToastNotificatorImplementation.activity = activity; }

		public Task<bool> Notify(ToastNotificationType type, string title, string description, TimeSpan duration)
		{
			var shown = new TaskCompletionSource<bool>();
			var a = activity;
			a.RunOnUiThread(() =>
			{
				Toast.MakeText(a, (title + " " + description).Trim(), duration > TimeSpan.FromSeconds(2) ? ToastLength.Long : ToastLength.Short).Show();
				shown.SetResult(false);
			});
			return shown.Task;
		}
	}
}

