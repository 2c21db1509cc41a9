/*
 * Event data with the hit view (null when nothing was hit), the touch action, and an optional
 * Handled override of consumption.
 */
using System;
using Android.Views;

namespace Talsalor.Droid.Components
{
	public class TargetEventArgs : EventArgs
	{
		internal TargetEventArgs(View view, MotionEventActions evnt)
		{
			View = view;
			Event = evnt;
		}

		public View View { get; private set; }
		
		public bool? Handled { get; set; }
		
		public MotionEventActions Event { get; private set; }
	}
}
