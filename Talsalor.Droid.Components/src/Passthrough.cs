/*
 * Hit-tests every touch itself, because interception stops children from handling it. It searches
 * the bounds recorded at AddView and refreshed after layout, then descends through nested
 * ViewGroups to the deepest visible view. Touched reports only actual hits; Handled, or else the
 * hit view's ICoachMark opacity, decides consumption.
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
	public class Passthrough : RelativeLayout
	{
		public Passthrough(Context context) : base(context)
		{
		}

		public Passthrough(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Passthrough(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle)
		{
		}

		public Passthrough(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public Passthrough(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		/// <summary>
		/// Rectangles are keyed by reference, so updating one during layout keeps its entry
		/// findable.
		/// </summary>
		Dictionary<Rectangle, View> children = new Dictionary<Rectangle, View>();

		public event EventHandler<TargetEventArgs> Touched;

		public override bool OnTouchEvent(MotionEvent e)
		{
			var x = e.GetX();
			var y = e.GetY();

			var target = children
			.Where(c => c.Key.Top <= y && c.Key.Bottom >= y && c.Key.Left <= x && c.Key.Right >= x)
			.Where(c => c.Value.Visibility == ViewStates.Visible)
			.Select(c => c.Value)
			.FirstOrDefault();

			// Offsets accumulate per level. A group at Top 20 holding a child at Top 8 puts that
			// child's top at 28 here, and that child's own children are then offset by 28.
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

				// A miss at any level leaves vg null, so the registered child stays the target.
				if (vg != null)
				{
					target = vg;
				}
			}


			var opaque = (target as ICoachMark)?.Opaque ?? false;

			if (Touched != null && target != null)
			{
				var args = new TargetEventArgs(target, e.Action);
				Touched(this, args);
				return args.Handled.GetValueOrDefault(opaque);
			}

			// This is reached on a miss or when there is no handler; false lets the touch continue
			// to views behind.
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

			// The child is usually not laid out yet, so these edges can be zero until OnLayout
			// runs.
			var rec = new Rectangle(top, left, width, height);

			children.Add(rec, child);
		}

		// A removed child no longer takes touches where it was.
		public override void OnViewRemoved(View child)
		{
			base.OnViewRemoved(child);
			// The list copy allows entries to be removed while the matches are iterated.
			foreach (var c in children.Where(c => c.Value == child).ToList())
				children.Remove(c.Key);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			// Base layout runs first, so the child positions read below are the new ones.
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
			// Every touch comes to OnTouchEvent instead of going to the children.
			return true;
		}
	}
}
