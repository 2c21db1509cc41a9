/*
 * String constants naming events, one per user action, so every place that reports an event uses
 * the same spelling, with spaces and capitals.
 */
namespace Talsalor
{
	public static class AnalyticsEventNames
	{
		public const string AppOpened = "App Opened";
		public const string LoggedIn = "Logged In";
		public const string ClickedGameList = "Clicked Game List";
		public const string Voted = "Voted";
		public const string SkippedFirstWalkthrough = "Skipped First Walkthrough";
		public const string SkippedSecondaryWalkthrough = "Skipped Secondary Walkthrough";
	}
}
