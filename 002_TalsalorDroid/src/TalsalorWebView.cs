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
			// Compares the top offset t with ContentHeight. Once t has reached it, every later
			// scroll event fires again.
			if (t >= ContentHeight) {
				if (ScrollReachedBottom != null) {
					ScrollReachedBottom (this, new EventArgs ());
				}
			}
			base.OnScrollChanged (l, t, oldl, oldt);
		}
	}
}
