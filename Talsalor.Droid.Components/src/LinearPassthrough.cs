/*
 * Intercepts every touch and hit-tests it against bounds recorded at AddView and refreshed in
 * OnLayout. It descends through nested visible ViewGroups and reports the deepest view it finds
 * through Touched. Consumption follows that view's ICoachMark Opaque value unless a handler sets
 * Handled. CapturePassthrough also reports touches that hit nothing.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talsalor.Droid.Components
{
	public class LinearPassthrough : LinearLayout
	{
		public LinearPassthrough(Context context) : base(context)
		{
		}

		public LinearPassthrough(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public LinearPassthrough(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle)
		{
		}

		public LinearPassthrough(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public LinearPassthrough(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		/// <summary>
		/// Rectangle keys compare by reference, so OnLayout can change a key's edges in place
		/// without breaking lookup.
		/// </summary>
		Dictionary<Rectangle, View> children = new Dictionary<Rectangle, View>();
		public bool CapturePassthrough { get; set; }

		public event EventHandler<TargetEventArgs> Touched;

		public override bool OnTouchEvent(MotionEvent e)
		{
			Console.WriteLine("Begin Touch");
			var x = e.GetX();
			var y = e.GetY();

			// Edges are inclusive: a child with Left 0 and Width 100 matches x from 0 through 100.
			var target = children
			.Where(c => c.Key.Top <= y && c.Key.Bottom >= y && c.Key.Left <= x && c.Key.Right >= x)
			.Where(c => c.Value.Visibility == ViewStates.Visible)
			.Select(c => c.Value)
			.FirstOrDefault();

			// Offsets add up level by level. A group at Left 10 holding a child at Left 5, Width
			// 30 puts that child at x 15 to 45 here, so x 40 descends into it and the offset
			// becomes 15.
			View vg = target as Android.Views.ViewGroup;
			if (vg != null)
			{
				var parentLeft = vg.Left;
				var parentTop = vg.Top;

				while (vg is Android.Views.ViewGroup)
				{
					vg = ((Android.Views.ViewGroup)vg).AsEnumerable()
					.Where(c => c.Visibility == ViewStates.Visible)
					.Where(c =>
					{
						var left = parentLeft + c.Left;
						var top = parentTop + c.Top;
						var right = parentLeft + c.Right;
						var bottom = parentTop + c.Bottom;
						return left <= x && top <= y && right >= x && bottom >= y;
					})
					.Select(c => c)
					.FirstOrDefault();

					if (vg != null)
					{
						parentLeft += vg.Left;
						parentTop += vg.Top;
					}
				}

				// A level with no child under the point leaves vg null, so the registered child
				// stays the target.
				if (vg != null)
				{
					target = vg;
				}
			}


			var opaque = (target as ICoachMark)?.Opaque ?? false;

			// With CapturePassthrough set, handlers also hear touches that hit no child, and View
			// is then null.
			if (Touched != null && (target != null || CapturePassthrough))
			{
				var args = new TargetEventArgs(target, e.Action);
				Console.WriteLine("Touched: {0}", target);
				Touched(this, args);
				// A handler can override consumption through Handled. Null falls back to opaque.
				return args.Handled.GetValueOrDefault(opaque);
			}

			// With no handler, or on a miss while CapturePassthrough is off, a false result lets
			// the touch reach views behind.
			return opaque;
		}

		public override void AddView(View child)
		{
			base.AddView(child);
			RegisterChild(child);
		}

		public override void AddView(View child, int index)
		{
			base.AddView(child, index);
			RegisterChild(child);
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, @params);
			RegisterChild(child);
		}

		void RegisterChild(View child)
		{
			var top = child.Top;
			var left = child.Left;
			var width = child.Width;
			var height = child.Height;

			// Before layout these values may be zero; OnLayout overwrites them.
			var rec = new Rectangle(top, left, width, height);

			children.Add(rec, child);
		}

		// A removed child no longer takes touches where it was.
		public override void OnViewRemoved(View child)
		{
			base.OnViewRemoved(child);
			// ToList copies the matches, so removing keys does not change the dictionary while it
			// is being enumerated.
			foreach (var c in children.Where(c => c.Value == child).ToList())
				children.Remove(c.Key);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);

			foreach (var child in children)
			{
				var top = child.Value.Top;
				var left = child.Value.Left;
				var width = child.Value.Width;
				var height = child.Value.Height;

				child.Key.Update(top, left, width, height);
			}
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// Intercepting every touch keeps children from consuming it, so OnTouchEvent alone
			// decides.
			return true;
		}
	}
}
