using System;

using Android.Content;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Webkit;

namespace Talsalor.Droid
{
	/// <summary>
	/// A ScrollView that raises ScrollReachedBottom when the last child's bottom edge lines up with
	/// the bottom of the viewport.
	/// </summary>
	public class Scroller : ScrollView
	{

		public event EventHandler ScrollReachedBottom;

		public Scroller(Context context) : base(context) { }

		public Scroller(Context context, IAttributeSet attr) : base(context, attr) { }

		public Scroller(Context context, IAttributeSet attr, Int32 defStyle) : base(context, attr, defStyle) { }

		protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
		{
			var view = GetChildAt(ChildCount - 1);

			// The child's bottom is in this view's coordinates, so its top margin and the top
			// padding are already in it. For example, a child with Bottom 1500, Height 1000 and
			// ScrollY 500 gives 0 and fires; bottom padding or margin makes it negative there.
			if (view.Bottom - (Height + ScrollY) <= 0)
			{
				if (ScrollReachedBottom != null)
				{
					ScrollReachedBottom(this, new EventArgs());
				}
			}
			// The base call comes after the event, so handlers run before base scroll processing.
			base.OnScrollChanged(l, t, oldl, oldt);
		}
	}
}
