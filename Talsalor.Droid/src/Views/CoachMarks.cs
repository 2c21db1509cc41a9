namespace Talsalor.Droid.Views
{
	/// <summary>
	/// Names under which a screen's coach marks are remembered as seen.
	/// </summary>
	public static class CoachMarks
	{
		public static class Games
		{
			public const string CoachName = "cm_Games";
		}
	}
}
