/*
 * Tests for the countdown view, two touch-passthrough layouts and the badge drawable builder. The
 * passthrough tests share one view tree built by Overlay; it places every view with explicit
 * Layout calls, because no measure or layout pass runs here. They then feed synthetic down events
 * through DispatchTouchEvent and read the view the layout reports in its Touched event.
 */
using System;
using System.Linq;
using Android.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using Talsalor.Droid.Components;
using Talsalor.Droid.Components.Utils;
using Xunit;

namespace Talsalor.Tests
{
    public class ComponentsTests
    {
        class Countdown : TalsalorCountdown
        {
            /// <summary>
            /// OnFinishInflate is called by hand because building the view in code runs no layout
            /// inflation, so the view's setup would not otherwise happen.
            /// </summary>
            public Countdown() : base(Application.Context, null) { OnFinishInflate(); }
            public string Shown(int id) { return FindViewById<TextView>(id).Text; }
        }

        [Fact]
        public void Countdown_shows_the_parts_of_the_period_two_digits_wide_once_it_is_set()
        {
            var countdown = new Countdown();
            Assert.Equal("", countdown.Shown(Resource.Id.days));

            // 123 days, 1 hour, 2 minutes and 3 seconds: the days show as "123", wider than two
            // digits, while the other parts are zero-padded to "01", "02" and "03".
            countdown.Period = new TimeSpan(123, 1, 2, 3);
            Assert.Equal(new[] { "123", "01", "02", "03" }, new[] { Resource.Id.days, Resource.Id.hours, Resource.Id.minutes, Resource.Id.seconds }.Select(countdown.Shown));
            Assert.Equal("Days", countdown.Shown(Resource.Id.daysTitle));
            Assert.Equal(36f, countdown.FindViewById<TextView>(Resource.Id.sep1).TextSize);
            Assert.Equal(18f, countdown.FindViewById<TextView>(Resource.Id.secondsTitle).TextSize);
        }

        /// <summary>
        /// Both the down time and the event time are 0; only the position matters to these tests.
        /// </summary>
        static MotionEvent Down(float x, float y) { return MotionEvent.Obtain(0, 0, MotionEventActions.Down, x, y, MetaKeyStates.None); }

        // A 100x100 group at (100,100) holding a hidden Transparent over all of it and an Opaque at (20,20)-(60,60).
        static T Overlay<T>(T layout, out View group, out View opaque) where T : ViewGroup
        {
            var ctx = Application.Context;
            var g = new FrameLayout(ctx);
            var hidden = new Transparent(ctx) { Visibility = ViewStates.Gone };
            opaque = new Opaque(ctx);
            g.AddView(hidden);
            g.AddView(opaque);
            layout.AddView(g);
            // Group coordinates are relative to the layout, so the Opaque at (20,20)-(60,60) in
            // the group covers (120,120)-(160,160) in the layout.
            g.Layout(100, 100, 200, 200);
            hidden.Layout(0, 0, 100, 100);
            opaque.Layout(20, 20, 60, 60);
            layout.Layout(0, 0, 500, 500);
            group = g;
            return layout;
        }

        [Fact]
        public void Linear_passthrough_hands_the_touch_to_the_deepest_visible_child_under_it()
        {
            var layout = Overlay(new LinearPassthrough(Application.Context), out var group, out var opaque);
            TargetEventArgs last = null;
            bool? handled = null;
            layout.Touched += (s, e) => { last = e; e.Handled = handled; };

            // (130,130) lies inside the Opaque at (120..160). With Handled left null, dispatch
            // reports the touch as consumed.
            Assert.True(layout.DispatchTouchEvent(Down(130, 130)));
            Assert.Same(opaque, last.View);
            // (150,190) is inside the group but below the Opaque. The Transparent covering the
            // group is Gone, so the group itself is the target and dispatch returns false.
            Assert.False(layout.DispatchTouchEvent(Down(150, 190)));
            Assert.Same(group, last.View);
            // Setting Handled to false makes even a hit on the Opaque return false.
            handled = false;
            Assert.False(layout.DispatchTouchEvent(Down(130, 130)));

            last = null;
            // (400,400) misses the group: no Touched is raised until CapturePassthrough is set,
            // and after that it is raised with a null View.
            layout.DispatchTouchEvent(Down(400, 400));
            Assert.Null(last);
            layout.CapturePassthrough = true;
            layout.DispatchTouchEvent(Down(400, 400));
            Assert.Null(last.View);
            layout.RemoveView(group);
            layout.DispatchTouchEvent(Down(130, 130));
            Assert.Null(last.View);
        }

        [Fact]
        public void Frame_passthrough_finds_no_target_in_a_group_where_no_child_is_hit()
        {
            var layout = Overlay(new FramePassthrough(Application.Context), out var group, out var opaque);
            View target = null;
            layout.Touched += (s, e) => target = e.View;

            Assert.True(layout.DispatchTouchEvent(Down(130, 130)));
            Assert.Same(opaque, target);
            target = null;
            // Unlike the linear layout, a point inside the group that hits no child raises no
            // Touched at all.
            Assert.False(layout.DispatchTouchEvent(Down(150, 190)));
            Assert.Null(target);

            // A group two deep: inner at (60,60) in the group, its leaf at (10,10)-(30,30), so (170,170)-(190,190) here.
            var inner = new FrameLayout(Application.Context);
            var leaf = new Opaque(Application.Context);
            inner.AddView(leaf);
            ((ViewGroup)group).AddView(inner);
            inner.Layout(60, 60, 100, 100);
            leaf.Layout(10, 10, 30, 30);
            // (180,180) falls inside the leaf's (170..190) square, so the search descends through
            // both nested groups.
            Assert.True(layout.DispatchTouchEvent(Down(180, 180)));
            Assert.Same(leaf, target);

            target = null;
            layout.RemoveView(group);
            Assert.False(layout.DispatchTouchEvent(Down(130, 130)));
            Assert.Null(target);
        }

        [Fact]
        public void Badge_takes_the_pressed_colour_when_pressed_and_the_colour_otherwise_keeping_the_badge_corners()
        {
            var ctx = Application.Context;
            var badge = new BadgeDrawableBuilder().Color((int)Color.Red).ColorPressed((int)Color.Blue).build(ctx);
            var corners = ((GradientDrawable)ctx.Resources.GetDrawable(Resource.Drawable.badge)).CornerRadius;

            // The pressed state comes first because an empty state set matches every state. The
            // normal drawable must therefore sit last in a StateListDrawable, or the pressed one
            // would never be chosen.
            Assert.Equal(2, badge.StateCount);
            Assert.Equal(new[] { Android.Resource.Attribute.StatePressed }, badge.GetStateSet(0));
            Assert.Empty(badge.GetStateSet(1));
            var pressed = (GradientDrawable)badge.GetStateDrawable(0);
            var normal = (GradientDrawable)badge.GetStateDrawable(1);
            Assert.Equal((int)Color.Blue, pressed.Color.DefaultColor);
            Assert.Equal((int)Color.Red, normal.Color.DefaultColor);
            Assert.True(corners > 0);
            Assert.Equal(corners, pressed.CornerRadius);
            Assert.Equal(corners, normal.CornerRadius);
        }
    }
}
