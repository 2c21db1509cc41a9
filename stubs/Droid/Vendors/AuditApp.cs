// Stand-in for AuditApp's Play Store rating prompt: counts uses and, when due, asks for a rating (see README).
using System;
using Acr.Settings;
using global::Android.App;
using global::Android.Content;

namespace AuditApp.Android
{
	/// <summary>
	/// Each Run is a use. The prompt shows once UsesUntilPrompt uses and TimeUntilPrompt since the first are reached,
	/// and not within RemindLaterTimeToWait of a "remind later". Rating, or "don't remind", ends it for good.
	/// </summary>
	public class AndroidPlaystoreAudit
	{
		const string Key = "AuditApp.";

		public static AndroidPlaystoreAudit Instance { get; } = new AndroidPlaystoreAudit();

		public int UsesUntilPrompt { get; set; }
		public TimeSpan TimeUntilPrompt { get; set; }
		public TimeSpan RemindLaterTimeToWait { get; set; }
		public string PromptTitle { get; set; }
		public string ReviewAppStoreButtonText { get; set; }
		public string RemindLaterButtonText { get; set; }
		public string DontRemindButtonText { get; set; }

		public void Run(Activity activity)
		{
			var settings = Settings.Local;
			var now = DateTime.UtcNow;
			if (settings.Get(Key + "Done", false))
				return;
			if (!settings.Contains(Key + "FirstUse"))
				settings.Set(Key + "FirstUse", now);
			var uses = settings.Get(Key + "Uses", 0) + 1;
			settings.Set(Key + "Uses", uses);
			var remindLater = settings.Get<DateTime?>(Key + "RemindLater", null);
			if (uses < UsesUntilPrompt || now - settings.Get(Key + "FirstUse", now) < TimeUntilPrompt
				|| remindLater.HasValue && now - remindLater.Value < RemindLaterTimeToWait)
				return;
			// The Android stand-in's dialog has two buttons; "don't remind" would be the neutral one.
			new AlertDialog.Builder(activity).SetTitle(PromptTitle)
				.SetPositiveButton(ReviewAppStoreButtonText, (s, e) =>
				{
					settings.Set(Key + "Done", true);
					activity.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse("market://details?id=" + activity.PackageName)));
				})
				.SetNegativeButton(RemindLaterButtonText, (s, e) => settings.Set(Key + "RemindLater", DateTime.UtcNow))
				.Show();
		}
	}
}
