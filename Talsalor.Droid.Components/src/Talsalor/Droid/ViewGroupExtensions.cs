/*
 * Exposes a ViewGroup's direct children lazily by index for LINQ; the count is logged only when
 * enumeration starts.
 */
using System;
using System.Collections.Generic;
using Android.Views;

namespace Talsalor.Droid
{
	public static class ViewGroupExtensions
	{
		public static IEnumerable<View> AsEnumerable(this ViewGroup vg)
		{
			Console.WriteLine("Has {0} children", vg.ChildCount);

			for (int i = 0; i < vg.ChildCount; i++)
			{
				yield return vg.GetChildAt(i);
			}
		}
	}

}
