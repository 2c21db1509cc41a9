/*
 * A plain view marking an area that the passthrough layouts report to Touched. By default they
 * leave the touch unconsumed, so it reaches views behind.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;

namespace Talsalor.Droid.Components
{
	public class Transparent : View, ICoachMark
	{
		public Transparent(Context context) : base(context)
		{
		}

		public Transparent(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Transparent(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle)
		{
		}

		public Transparent(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public Transparent(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		/// <summary>
		/// False here matches the fallback a layout uses for views without ICoachMark.
		/// </summary>
		bool ICoachMark.Opaque => false;
	}
}
