/*
 * Shows a TimeSpan as labelled two-digit days, hours, minutes and seconds. The constructor reads
 * text size and color for digits and labels from XML attributes. OnFinishInflate then inflates the
 * child layout into this view, styles its text views and shows the period. Setting Period redraws
 * the four value fields.
 */
using Android.Content;
using Android.Util;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;

namespace Talsalor.Droid.Components
{

    public class TalsalorCountdown : LinearLayout
    {
        public TalsalorCountdown(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Only this constructor reads attributes; the handle constructor leaves the size and color
        /// fields at their defaults.
        /// </summary>
        public TalsalorCountdown(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var styles = Context.ObtainStyledAttributes(attrs, Resource.Styleable.TalsalorCountdown);

            try
            {
                // GetDimension returns pixels, so the 36 and 18 fallbacks are raw pixels, not dp.
                digitSize = styles.GetDimension(Resource.Styleable.TalsalorCountdown_digit_size, 36f);
                digitColor = styles.GetColor(Resource.Styleable.TalsalorCountdown_digit_color, (int)Color.Black);

                elementSize = styles.GetDimension(Resource.Styleable.TalsalorCountdown_element_size, 18f);
                elementColor = styles.GetColor(Resource.Styleable.TalsalorCountdown_element_color, (int)Color.Black);
            }
            finally
            {
                // Recycling in finally returns the TypedArray even if reading throws.
                styles.Recycle();
            }
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            // Passing this as root attaches the inflated views to this layout, so the lookups
            // below find them.
            var view = Inflate(Context, Resource.Layout.TalsalorCountdown, this);

            digits = new List<TextView>();
            digits.Add(days = view.FindViewById<TextView>(Resource.Id.days));
            digits.Add(hours = view.FindViewById<TextView>(Resource.Id.hours));
            digits.Add(minutes = view.FindViewById<TextView>(Resource.Id.minutes));
            digits.Add(seconds = view.FindViewById<TextView>(Resource.Id.seconds));
            // The separators join digits so they share digit size and color, but UpdateDisplay
            // never writes them.
            digits.Add(view.FindViewById<TextView>(Resource.Id.sep1));
            digits.Add(view.FindViewById<TextView>(Resource.Id.sep2));
            digits.Add(view.FindViewById<TextView>(Resource.Id.sep3));

            elements = new List<TextView>();
            elements.Add(view.FindViewById<TextView>(Resource.Id.daysTitle));
            elements.Add(view.FindViewById<TextView>(Resource.Id.hoursTitle));
            elements.Add(view.FindViewById<TextView>(Resource.Id.minutesTitle));
            elements.Add(view.FindViewById<TextView>(Resource.Id.secondsTitle));

			UpdateTextFormat(digits, digitSize, digitColor);
			UpdateTextFormat(elements, elementSize, elementColor);

            UpdateDisplay();
        }

        void UpdateTextFormat(List<TextView> textViewList, float size, Color color)
        {
            textViewList.ForEach(x =>
            {
                // Px keeps the already-scaled size from being scaled again.
                x.SetTextSize(ComplexUnitType.Px, size); 
                x.SetTextColor(color);
            });
        }

		public static float convertPixelsToDp(float px, Context context)
		{
			DisplayMetrics metrics = context.Resources.DisplayMetrics;
			// Divides by density relative to 160 dpi: at 480 dpi, 90 px gives 30 dp.
			return px / ((int)metrics.DensityDpi / (float)DisplayMetrics.DensityMedium);
		}

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();

        }

        TimeSpan? _period = null;
        public TimeSpan Period
        {
            get
            {
                // Until a period is set this returns TimeSpan.Zero, while the display stays
                // untouched.
                return _period.GetValueOrDefault();
            }

            set
            {
                _period = value;
                // The text views exist only after OnFinishInflate, so a value set earlier reaches
                // them while they are still null.
                UpdateDisplay();
            }
        }

        TextView days;
        TextView hours;
        TextView minutes;
        TextView seconds;

        float digitSize;
        List<TextView> digits;
        Color digitColor;

        float elementSize;
        Color elementColor;
        List<TextView> elements;

        void UpdateDisplay()
        {
            if (_period.HasValue)
            {
                var d = _period.Value.Days;
                var h = _period.Value.Hours;
                var m = _period.Value.Minutes;
                var s = _period.Value.Seconds;

                // Components, not totals, are shown: 1 day 2:03:04 prints 01 02 03 04. Days above
                // 99 take three digits, and negative spans show as -05.
                days.Text = d.ToString("00");
                hours.Text = h.ToString("00");
                minutes.Text = m.ToString("00");
                seconds.Text = s.ToString("00");
            }
        }
    }
}
