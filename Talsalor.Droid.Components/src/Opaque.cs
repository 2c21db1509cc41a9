/*
 * A plain view that marks its area as opaque to the passthrough layouts. They consume touches
 * landing on it unless a Touched handler says otherwise.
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
	public class Opaque : View, ICoachMark
	{
		public Opaque(Context context) : base(context)
		{
		}

		public Opaque(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Opaque(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle)
		{
		}

		public Opaque(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public Opaque(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		/// <summary>
		/// The implementation is explicit, so this value is seen only through an ICoachMark cast.
		/// </summary>
		bool ICoachMark.Opaque => true;
	}
}
