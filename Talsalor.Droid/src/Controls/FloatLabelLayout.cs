/*
 * A vertical LinearLayout that holds one EditText and appends a small TextView label after it. The
 * label is shown when the text fails validation and hidden when it passes. Validation subscribers
 * decide validity, and UpdateLabelVisibility asks them on focus changes and, from the first layout
 * on, after every text change. SetVisibility turns a verdict into label state; showLabel and
 * hideLabel slide and fade the label, and hideLabel finishes through OnAnimationEnd.
 * SetErrorStatus and setHint with forced set the label directly without asking Validation.
 */
using Android.Animation;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

namespace Talsalor.Droid.Controls
{
    /// <summary>
    /// Returns true when the text is valid, which hides the label; with several subscribers, only
    /// the last one's result is used.
    /// </summary>
    public delegate bool OnValidation(string text);

    class FloatLabelLayout : LinearLayout, IViewPropertyAnimatorListener
    {
        public event OnValidation Validation;
        /// <summary>
        /// Duration of the show and hide animations, in milliseconds.
        /// </summary>
        const long ANIMATION_DURATION = 150;

        /// <summary>
        /// Label padding defaults in dp, converted through dipsToPix when the layout attributes
        /// give none.
        /// </summary>
        const float DEFAULT_LABEL_PADDING_LEFT = 3f;
        const float DEFAULT_LABEL_PADDING_TOP = 2f;
        const float DEFAULT_LABEL_PADDING_RIGHT = 3f;
        const float DEFAULT_LABEL_PADDING_BOTTOM = 4f;

        EditText mEditText;
        TextView mLabel;
        string mHint;
        IInterpolator mInterpolator;
        
        /// <summary>
        /// Guards OnLayout so the text-changed handler is attached only once.
        /// </summary>
        bool initialized = false;

        public FloatLabelLayout (Context context) : base (context)
        {
            Init (context, null);
        }

        public FloatLabelLayout (Context context, IAttributeSet attrs) : base (context, attrs)
        {
            Init (context, attrs);
        }

        public FloatLabelLayout (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle)
        {
            Init (context, attrs);
        }

        void Init (Context context, IAttributeSet attrs)
        {
            Orientation = Android.Widget.Orientation.Vertical;
            // The styled attribute array is recycled after the last read below and must not be
            // used afterwards.
            TypedArray attributes = context.ObtainStyledAttributes (attrs, Resource.Styleable.FloatLabelLayout);

            // At density 1.5, the 3 dp default is 4.5 px, which dipsToPix truncates to 4.
            int paddingLeft = attributes.GetDimensionPixelSize (Resource.Styleable.FloatLabelLayout_floatLabelPaddingLeft, dipsToPix (DEFAULT_LABEL_PADDING_LEFT));
            int paddingTop = attributes.GetDimensionPixelSize (Resource.Styleable.FloatLabelLayout_floatLabelPaddingTop, dipsToPix (DEFAULT_LABEL_PADDING_TOP));
            int paddingRight = attributes.GetDimensionPixelSize (Resource.Styleable.FloatLabelLayout_floatLabelPaddingRight, dipsToPix (DEFAULT_LABEL_PADDING_RIGHT));
            int paddingBottom = attributes.GetDimensionPixelSize (Resource.Styleable.FloatLabelLayout_floatLabelPaddingBottom, dipsToPix (DEFAULT_LABEL_PADDING_BOTTOM));

            // mHint is null when the attribute is absent; SetEditText then takes the EditText's
            // own hint.
            mHint = attributes.GetText (Resource.Styleable.FloatLabelLayout_floatLabelHint);
            mLabel = new TextView (context);
            mLabel.SetPadding (paddingLeft, paddingTop, paddingRight, paddingBottom);
            // The label starts Invisible, which still reserves its space in the layout.
            mLabel.Visibility = Android.Views.ViewStates.Invisible;
            mLabel.SetText (mHint, TextView.BufferType.Normal);
            // Pivot at the top-left corner, so any scaling grows from there rather than from the
            // center.
            ViewCompat.SetPivotX (mLabel, 0);
            ViewCompat.SetPivotY (mLabel, 0);

            // Text appearance falls back to the platform's small style.
            mLabel.SetTextAppearance (context, attributes.GetResourceId (Resource.Styleable.FloatLabelLayout_floatLabelTextAppearance, Android.Resource.Style.TextAppearanceSmall));
            attributes.Recycle ();

            // FastOutSlowIn exists only from Lollipop on, so older versions use the decelerate
            // interpolator.
            mInterpolator = AnimationUtils.LoadInterpolator (context, Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop ? Android.Resource.Interpolator.FastOutSlowIn : Android.Resource.Animation.DecelerateInterpolator);
        }

        /// <summary>
        /// An EditText child is registered, added at its index, and then followed by the label,
        /// appended at wrap-content size. Other children are added as they are. A second EditText
        /// makes SetEditText throw before anything is added.
        /// </summary>
        public override void AddView (Android.Views.View child, int index, ViewGroup.LayoutParams @params)
        {
            if ((child as EditText) != null)
            {
                SetEditText ((EditText)child);
                base.AddView (child, index, @params);
                base.AddView (mLabel, LayoutParams.WrapContent, LayoutParams.WrapContent);
            }
            else
            {
                base.AddView (child, index, @params);
            }
        }

        /// <summary>
        /// Returns v itself if it is an EditText; otherwise it checks a ViewGroup's direct children
        /// before searching each child's subtree in order, and returns null when none is found.
        /// </summary>
        Android.Views.View FindEditText (Android.Views.View v)
        {
            if ((v as EditText) != null)
                return v;

            if ((v as ViewGroup) != null)
            {
                var vg = ((ViewGroup)v);

                Android.Views.View child = null;
                for (int i = 0; i < vg.ChildCount; i++)
                {
                    child = vg.GetChildAt (i);
                    if ((child as EditText) != null)
                        return child;
                }

                for (int i = 0; i < vg.ChildCount; i++)
                {
                    child = FindEditText (vg.GetChildAt (i));
                    if (child != null)
                        return child;
                }
            }

            return null;
        }

        /// <summary>
        /// Text-change listening is attached on the first layout, after the EditText has been
        /// added; if no EditText was ever added, mEditText is null here and this throws.
        /// </summary>
        protected override void OnLayout (bool changed, int l, int t, int r, int b)
        {
            base.OnLayout (changed, l, t, r, b);
            if (!initialized)
            {
              
                // Every text change revalidates, with animation.
                mEditText.AfterTextChanged += delegate
                {
                    UpdateLabelVisibility (true);
                };

                initialized = true;
            }
        }

        void SetEditText (EditText editText)
        {
            if (mEditText != null)
            {
                throw new Java.Lang.IllegalArgumentException ("We already have an EditText, can only have one");
            }
            mEditText = editText;
            // Initial check without animation, using whatever Validation handlers are already
            // attached.
            UpdateLabelVisibility (false);
            // Focus changes revalidate, animating when focus arrives and switching at once when it
            // leaves.
            editText.FocusChange += delegate(object s, FocusChangeEventArgs e)
            {
                UpdateLabelVisibility(e.HasFocus); 
            };

            // Without a hint attribute, the label takes the EditText's hint; forced is false, so
            // the label is not shown.
            if (TextUtils.IsEmpty (mHint))
            {
                setHint (mEditText.Hint, false);
            }
        }

        /// <summary>
        /// With no Validation subscriber, the label is left as it is.
        /// </summary>
        void UpdateLabelVisibility (bool animate)
        {
            if (Validation != null)
            {
                bool valid = Validation(mEditText.Text);
                SetVisibility(animate, valid);
            }
        }

        /// <summary>
        /// Activated is set to the opposite of valid even when visibility does not change. Show and
        /// hide run only on an actual change, so repeated verdicts do not restart an animation.
        /// </summary>
        void SetVisibility (bool animate, bool valid)
        {
            mLabel.Activated = !valid;
            if (!valid)
            {
                if (mLabel.Visibility != ViewStates.Visible)
                {
                    showLabel (animate);
                }
            }
            else
            {
                if (mLabel.Visibility == ViewStates.Visible)
                {
                    hideLabel (animate);
                }
            }
        }

        public EditText getEditText ()
        {
            return mEditText;
        }

        public TextView getLabel ()
        {
            return mLabel;
        }

        /// <summary>
        /// Replaces the label text; forced shows the label as invalid, animated, whatever the
        /// Validation handlers would say.
        /// </summary>
        public void setHint (string hint, bool forced = false)
        {
            mHint = hint;
            mLabel.SetText (hint, TextView.BufferType.Normal);
            if (forced)
            {
                SetVisibility (true, false); 
            }
        }

        // ANIMATIONS
        private void showLabel (bool animate)
        {
            if (animate)
            {
                mLabel.Visibility = ViewStates.Visible;
                // Starts one label height above its resting place and fully transparent, then
                // animates down to 0 and up to full opacity over ANIMATION_DURATION.
                ViewCompat.SetTranslationY(mLabel, -mLabel.Height);
                ViewCompat.SetAlpha (mLabel, 0f);
                // The listener is cleared in the chain below; otherwise the listener left by
                // hideLabel would fire OnAnimationEnd and hide the label as soon as this animation
                // ends.
                float scale = 1f;
                ViewCompat.SetScaleX(mLabel, scale);
                ViewCompat.SetScaleY (mLabel, scale);

                // Now animate the label to 0 vertically and alpha from 0 to 1
                ViewCompat.Animate(mLabel)
                                .TranslationY(0)
                                .Alpha(1)
                                .ScaleY(1)
                                .ScaleX(1)
                                .SetDuration(ANIMATION_DURATION)
                                .SetListener(null)
                                .SetInterpolator(mInterpolator)
                                .Start();
            }
            else
            {
                mLabel.Visibility = ViewStates.Visible;
            }
        }

        private void hideLabel (bool animate)
        {
            if (animate)
            {
                // Resets to the shown position, then moves up one label height while fading out.
                // Setting this object as listener lets OnAnimationEnd mark the label Invisible
                // when the fade ends, so it stays Visible until then.
                ViewCompat.SetScaleX(mLabel, 1);
                ViewCompat.SetScaleY(mLabel, 1);
                ViewCompat.SetTranslationY(mLabel, 0);
                ViewCompat.SetAlpha(mLabel, 1f);

                ViewCompat.Animate(mLabel)
                    .TranslationY(-mLabel.Height)
                    .Alpha(0)
                    .SetDuration(ANIMATION_DURATION)
                    .ScaleX(1)
                    .ScaleY(1)
                    .SetListener(this)
                    .SetInterpolator(mInterpolator)
                    .Start();
            }
            else
            {
                mLabel.Visibility = ViewStates.Invisible;
            }
        }

        /// <summary>
        /// Converts dp to whole pixels using this view's display metrics, truncating any fraction.
        /// </summary>
        private int dipsToPix (float dps)
        {
            var metrics = this.Resources.DisplayMetrics;
            return (int)TypedValue.ApplyDimension (ComplexUnitType.Dip, dps, metrics);
        }

        public void OnAnimationCancel (View view)
        {
        }

        /// <summary>
        /// Reached only for animations started by hideLabel, the one place this object is set as
        /// listener.
        /// </summary>
        public void OnAnimationEnd (View view)
        {
            mLabel.Visibility = ViewStates.Invisible;
        }

        public void OnAnimationStart (View view)
        {
        }

        /// <summary>
        /// Shows the label as an error, or hides it, with animation and without consulting
        /// Validation.
        /// </summary>
        public void SetErrorStatus (bool inError)
        {
            SetVisibility (true, !inError);
        }

        /// <summary>
        /// Goes through setHint's forced path with null, so the label text is cleared and the label
        /// is shown as invalid.
        /// </summary>
        internal void ClearError()
        {
            setHint(null, true);
        }
    }
}
