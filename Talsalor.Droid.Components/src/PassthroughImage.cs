/*
 * An ImageView that raises PassedThrough for each touch event it receives and lets ImageView
 * handle the event. It then reports the event unconsumed, so the touch falls through to views
 * behind.
 */
using System;

using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Runtime;
using Android.Views;

namespace Talsalor.Droid.Components
{
    public class PassthroughImage : ImageView
    {

        public PassthroughImage(Context context) : base(context)
        {
        }

        public PassthroughImage(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PassthroughImage(IntPtr ptr, JniHandleOwnership handle) : base(ptr, handle)
        {
        }

        public PassthroughImage(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public PassthroughImage(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }
        public event EventHandler PassedThrough;

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (PassedThrough != null)
            {
                PassedThrough(this, new EventArgs());
            }

            base.OnTouchEvent(e);
            // False is returned whatever base decided. In Android that also keeps later events of
            // the same gesture, after the down event, from reaching this view.
            return false;
        }
    }
}
