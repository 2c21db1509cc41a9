using System;

namespace Talsalor.Droid.Helpers
{
	public class ActionBarDrawerEventArgs : EventArgs
	{
		/// <summary>
		/// The drawer's new state: 0 idle, 1 dragging, 2 settling.
		/// </summary>
		public int NewState { get; set; }
	}
}
