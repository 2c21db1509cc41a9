/*
 * Shows a warning toast with a title and description for the duration field, two seconds unless
 * changed. Before each call it re-initialises the toast plugin with the current top activity, and
 * it returns the plugin's result.
 */
using Cirrious.CrossCore;
using Cirrious.CrossCore.Droid.Platform;
using Talsalor.Startup;
using System;
using System.Threading.Tasks;
using Plugin.Toasts;

namespace Talsalor.Droid
{
	public class ToastDispatcher : IToastDispatcher
	{
		public TimeSpan duration = TimeSpan.FromSeconds(2);

		public async Task<bool> MakeText(string title, string description)
		{
			var notificator = Mvx.GetSingleton<IToastNotificator>();
			ToastNotificatorImplementation.Init(Mvx.Resolve<IMvxAndroidCurrentTopActivity>().Activity);
			return await notificator.Notify(ToastNotificationType.Warning, title, description, duration);
		}
	}
}
