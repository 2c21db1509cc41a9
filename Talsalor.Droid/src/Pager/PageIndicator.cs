/*
 * Contract for a page indicator that is also a ViewPager page-change listener: it attaches to a
 * pager, optionally at a start position, selects items, accepts another listener and refreshes on
 * data changes.
 */
using Android.Views;
using Android.Content;
using Android.Util;
using Java.Lang;

using Android.Widget;
using Android.Support.V4.View;
using Talsalor.Droid.Views;

using Android.Support.V4.Content;
using Android.Runtime;


namespace Talsalor.Droid.Pager
{
    public interface PageIndicator : ViewPager.IOnPageChangeListener
    {
        void SetViewPager (ViewPager view);

        void SetViewPager (ViewPager view, int initialPosition);

        void SetCurrentItem (int item);

        void SetOnPageChangeListener (ViewPager.IOnPageChangeListener listener);

        void NotifyDataSetChanged();

    }
}
