using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Webkit;

namespace Talsalor.Droid
{
	public class TalsalorWebView : WebView
	{
		public TalsalorWebView (Context context) : base (context)
		{
		}

		public TalsalorWebView (Context context, IAttributeSet set) : base (context, set)
		{
		}

		public TalsalorWebView (Context context, IAttributeSet attr, Int32 defStyle) : base (context, attr, defStyle)
		{
		}

		public event EventHandler ScrollReachedBottom;

		protected override void OnScrollChanged (int l, int t, int oldl, int oldt)
		{
			// ContentHeight is in density-independent pixels, t and Height in screen pixels: the
			// bottom is reached once the viewport's bottom edge meets the scaled content height.
			// Every later scroll event at the bottom fires again.
			if (t + Height >= (int)(ContentHeight * Resources.DisplayMetrics.Density)) {
				if (ScrollReachedBottom != null) {
					ScrollReachedBottom (this, new EventArgs ());
				}
			}
			base.OnScrollChanged (l, t, oldl, oldt);
		}
	}
}
