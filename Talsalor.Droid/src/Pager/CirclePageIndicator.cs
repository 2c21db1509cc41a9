/*
 * Tracks which page of a ViewPager is current and redraws whenever that or a color changes. The
 * indicator registers itself as the pager's page-change listener, so pager events reach it first.
 * It updates currentPage only on page selection and forwards all three events to one optional
 * listener set by the caller.
 */
using Android.Content;
using Android.Graphics;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

namespace Talsalor.Droid.Pager
{
    /// <summary>
    /// A row of circles, one per page, the current one filled. It listens to its pager and passes the
    /// pager's events on to its own listener.
    /// </summary>
    public class CirclePageIndicator : View, PageIndicator
    {
        ViewPager viewPager;
        ViewPager.IOnPageChangeListener listener;
        int currentPage;
        Color pageColor;
        Color strokeColor;
        Color fillColor;

        public CirclePageIndicator (Context context, IAttributeSet attrs) : base (context, attrs)
        {
        }

        public void SetPageColor (Color color)
        {
            pageColor = color;
            Invalidate ();
        }

        public void SetStrokeColor (Color color)
        {
            strokeColor = color;
            Invalidate ();
        }

        public void SetFillColor (Color color)
        {
            fillColor = color;
            Invalidate ();
        }

        public void SetViewPager (ViewPager view)
        {
            // Passing the same pager again does nothing, so the current page is not reset.
            if (viewPager == view)
                return;
            viewPager = view;
            // This replaces any listener the pager already had. Callers wanting page events must
            // register through SetOnPageChangeListener on this indicator instead.
            viewPager.SetOnPageChangeListener (this);
            currentPage = viewPager.CurrentItem;
            Invalidate ();
        }

        public void SetViewPager (ViewPager view, int initialPosition)
        {
            SetViewPager (view);
            SetCurrentItem (initialPosition);
        }

        public void SetCurrentItem (int item)
        {
            // SetViewPager must be called first; with no pager, viewPager is null and this line
            // throws.
            viewPager.CurrentItem = item;
            currentPage = item;
            Invalidate ();
        }

        public void SetOnPageChangeListener (ViewPager.IOnPageChangeListener listener)
        {
            this.listener = listener;
        }

        public void NotifyDataSetChanged ()
        {
            Invalidate ();
        }

        public void OnPageScrollStateChanged (int state)
        {
            if (listener != null)
                listener.OnPageScrollStateChanged (state);
        }

        public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels)
        {
            if (listener != null)
                listener.OnPageScrolled (position, positionOffset, positionOffsetPixels);
        }

        /// <summary>
        /// Selection is the only event that changes state here. currentPage is updated and a redraw
        /// queued before the caller's listener is notified.
        /// </summary>
        public void OnPageSelected (int position)
        {
            currentPage = position;
            Invalidate ();
            if (listener != null)
                listener.OnPageSelected (position);
        }
    }
}
