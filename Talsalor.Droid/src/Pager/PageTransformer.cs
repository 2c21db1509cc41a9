using Android.Support.V4.View;
using Android.Views;
using Java.Lang;

namespace Talsalor.Droid.Pager
{
    /// <summary>
    /// The page on the left stays put. The page coming from the right fades and shrinks while held
    /// in place.
    /// </summary>
    internal class DepthPageTransformer : Object, ViewPager.IPageTransformer
    {
        // page transformer that exaggerates the scaling of a view and decreases and increases the opacity

        private const float MIN_SCALE = 0.75f;

        public void TransformPage (View view, float position)
        {

            int pageWidth = view.Width;

            if (position < -1)
            { //[-infinity, -1)
              //this page is way off screen to the left
                view.Alpha = 0; //make it invisible

            }
            else if (position <= 0)
            { //[-1, 0] i.e current view.
              //use a default multiplier

                view.Alpha = 1;
                view.TranslationX = 0;
                view.ScaleX = 1;
                view.ScaleY = 1;
            }
            else if (position <= 1)
            {
                //It is in between to 0 and 1 and makes it fade out while transforming.

                view.Alpha = 1 - position;
                // Cancels the pager's slide so the page stays under the current one. At 0.5: alpha
                // 0.5, shift half a width left, scale 0.75 + 0.25 * 0.5 = 0.875.
                view.TranslationX = pageWidth * -position;
                //calculate the scales
                float scaleFactor = MIN_SCALE + (1 - MIN_SCALE) * (1 - System.Math.Abs (position));
                view.ScaleX = scaleFactor;
                view.ScaleY = scaleFactor;
            }
            else
            {
                //(1, +Infinity], i.e. on the screen to the right. 
                view.Alpha = 0f;

            }
        }

    }


    /// <summary>
    /// Neighbouring pages shrink to no less than 0.85 and fade to no less than half opacity.
    /// </summary>
    public class ZoomOutPageTransformer : Object, ViewPager.IPageTransformer
    {
      // controls the zoom out page transformer animation. 
        private const float MIN_SCALE = 0.85f;
        private const float MIN_ALPHA = 0.5f;

        public void TransformPage (View view, float position)
        {
            int pageWidth = view.Width;
            int pageHeight = view.Height;

            if (position < -1)
            { //[-infinity, -1)
              //this page is way off screen to the left
                view.Alpha = 0;
            }
            else if (position <= 1)
            { // a page is  between -1 and 1.
                // Modify the default slide transition to
                // shrink the page as well
                float scaleFactor = System.Math.Max (MIN_SCALE, 1 - System.Math.Abs (position));
                // At 0.1: scale 0.9, margins are 5% of each side, alpha 0.5 + 0.05 / 0.15 * 0.5 ≈
                // 0.67. From 0.15 outward, scale stays 0.85 and alpha stays 0.5.
                float vertMargin = pageHeight * (1 - scaleFactor) / 2;
                float horzMargin = pageWidth * (1 - scaleFactor) / 2;
                // Pulls the shrunken page toward the center, closing part of the gap that scaling
                // leaves.
                if (position < 0)
                {
                    view.TranslationX = horzMargin - vertMargin / 2;
                }
                else
                {
                    view.TranslationX = -horzMargin + vertMargin / 2;
                }

                // Scale the page down (between MIN_SCALE and 1)
                view.ScaleX = scaleFactor;
                view.ScaleY = scaleFactor;

                // Fade the page relative to its size.
                view.Alpha = MIN_ALPHA + (scaleFactor - MIN_SCALE) / (1 - MIN_SCALE) * (1 - MIN_ALPHA);

            }
            else
            {
                // this page is way off screen to the right
                view.Alpha = 0;
            }

        }
    }
}
