/*
 * Sends every touch inside this layout to its own handler, which finds the visible registered
 * child at the touch point and descends through nested view groups to the deepest visible child
 * under it. It then reports that child through the Touched event. Children are registered with
 * rectangles that each layout pass refreshes, and they are dropped again when removed. The
 * target's Opaque flag decides whether the touch is consumed, unless the event's Handled answer
 * does.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Talsalor.Droid.Components
{
	public class FramePassthrough : FrameLayout
	{

		/// <summary>
		/// Holds a bounds rectangle for each child added through AddView; OnLayout rewrites the
		/// rectangles in place, so they follow the latest layout.
		/// </summary>
		Dictionary<Rectangle, View> children = new Dictionary<Rectangle, View>();

		public FramePassthrough(Context context) : base(context)
		{

		}

		public FramePassthrough(Context context, IAttributeSet attrs) : base(context, attrs) {

		}
		public FramePassthrough(IntPtr ptr, Android.Runtime.JniHandleOwnership handle) : base(ptr, handle) {

		}
		public FramePassthrough(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { 

		}
		public FramePassthrough(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) {

		}

		public event EventHandler<TargetEventArgs> Touched;

		public override bool OnTouchEvent(MotionEvent e)
		{
			// Only the first pointer's position is tested.
			var x = e.GetX(0);
			var y = e.GetY(0);
			View v = children
				.Where(c => c.Key.Top <= y && c.Key.Bottom >= y && c.Key.Left <= x && c.Key.Right >= x && c.Value.Visibility == ViewStates.Visible)
				.Select(c => c.Value).FirstOrDefault();

			// Example: a group at Left 10, Top 20 holding a child at Left 5, Top 5 tests that
			// child at 15,25. The loop stops at a non-group, or at null when no visible child
			// contains the point.
			if (v is ViewGroup)
			{
				View vg = v;
				// Offsets accumulate so nested children are tested in this layout's coordinates.
				int parentLeft = vg.Left;
				int parentTop = vg.Top;
				do
				{
					vg = ((ViewGroup)vg).AsEnumerable().Where(c => c.Visibility == ViewStates.Visible).Where(c =>
					{
						var left = parentLeft + c.Left;
						var top = parentTop + c.Top;
						var right = parentLeft + c.Right;
						var bottom = parentTop + c.Bottom;

						return (left <= x && top <= y && right >= x && bottom >= y);
					}).Select(c => c).FirstOrDefault();

					if (vg != null)
					{
						parentLeft += vg.Left;
						parentTop += vg.Top;
					}
				} while (vg is ViewGroup);
				v = vg;
			}

			bool opaque = v is ICoachMark cm ? cm.Opaque : false;

			if (Touched != null && v != null)
			{
				TargetEventArgs args = new TargetEventArgs(v, e.Action);
				Touched(this, args);
				// A null Handled falls back to the target's Opaque flag; returning false leaves
				// the touch unconsumed.
				return args.Handled ?? opaque;
			}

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
			children.Add(new Rectangle(child.Top, child.Left, child.Width, child.Height), child);

		}

		// A removed child no longer takes touches where it was.
		public override void OnViewRemoved(View child)
		{
			base.OnViewRemoved(child);
			foreach (var c in children.Where(c => c.Value == child).ToList())
				children.Remove(c.Key);
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			base.OnLayout(changed, l, t, r, b);
			foreach (var c in children)
			{
				c.Key.Update(c.Value.Top, c.Value.Left, c.Value.Width, c.Value.Height);
			}
		}

		/// <summary>
		/// Claiming every touch routes it to OnTouchEvent here instead of to the children.
		/// </summary>
		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			return true;
		}


	}
}
