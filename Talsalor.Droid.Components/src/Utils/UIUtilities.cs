/*
 * Builds a two-state badge background from the badge drawable resource, with separate colours for
 * the pressed and normal states. It loads drawables through whichever resource call suits the
 * device's API level.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using System;
using System.Linq;

namespace Talsalor.Droid.Components.Utils
{
	public class BadgeDrawableBuilder
	{

		int mColor;

		int mColorPressed;

		/// <summary>
		/// -1 means no corner radius is set, so the resource's own radius stays.
		/// </summary>
		int mCorners = -1;

		int mPadding = -1;

		public BadgeDrawableBuilder()
		{
			
		}

		public BadgeDrawableBuilder Color(int color)
		{
			mColor = color;
			return this;
		}

		public BadgeDrawableBuilder ColorPressed(int colorPressed)
		{
			mColorPressed = colorPressed;
			return this;
		}

		public StateListDrawable build(Context ctx)
		{
			StateListDrawable res = new StateListDrawable();
			// Both shapes are mutated, so setting their colours changes neither the resource's
			// shared state nor each other.
			GradientDrawable shape = (GradientDrawable)ctx.CompatDrawable(Resource.Drawable.badge).Mutate();
			GradientDrawable shapePressed = (GradientDrawable)shape.GetConstantState().NewDrawable().Mutate();
			shape.SetColor(mColor);
			shapePressed.SetColor(mColorPressed);
			if (mCorners > -1)
			{
				shape.SetCornerRadius(mCorners);
				shapePressed.SetCornerRadius(mCorners);
			}
			// The pressed state is added first because the wildcard state matches every state and
			// the first match wins.
			res.AddState(new int[] { Android.Resource.Attribute.StatePressed }, shapePressed);
			res.AddState(StateSet.WildCard.ToArray(), shape);
			return res;
		}
	}

	public static class UIUtil
	{
		public static Drawable CompatDrawable(this Context c, int drawableRes)
		{
			Drawable drawable = null;
			try
			{
				// Before Lollipop the overload that takes a theme is unavailable. Any failure
				// while loading yields null.
				if (Build.VERSION.SdkInt < BuildVersionCodes.Lollipop)
				{
					drawable = c.Resources.GetDrawable(drawableRes);
				}
				else
				{
					drawable = c.Resources.GetDrawable(drawableRes, c.Theme);
				}
			}
			catch (Exception)
			{

			}
			return drawable;
		}
	}
}
