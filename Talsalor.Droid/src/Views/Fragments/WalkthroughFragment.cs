/*
 * Walkthrough pages, where each concrete subclass passes a page index, layout, backdrop image and
 * page type to WalkthroughFragment. The base inflates the layout, applies shared fonts, tags the
 * backdrop with the index and then raises Initialize. Work that needs Resources is queued on
 * Initialize in the constructor, so colors resolve only once the view exists. The backdrop bitmap
 * is decoded on each resume with a memory-dependent sample size and recycled in OnDestroy.
 * SecondWalkthroughFragment adds a ColorConfig of bar, highlight, normal and arrow resources for
 * its pages.
 */
using System;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using Java.Lang;
using Android.Content;
using Android.Content.Res;

namespace Talsalor.Droid.Views.Fragments
{
    public enum WalkthroughType
    {
        firstWalkthrough,
        secondWalkthrough
    }
    public abstract class WalkthroughFragment : Fragment
    {
        private int contentId;
        private Color? barBackground;

        /// <summary>
        /// Raised at the end of each OnCreateView; handlers added in constructors use it to reach
        /// Resources.
        /// </summary>
        public event EventHandler Initialize;

        private int index;
        private WalkthroughType type;
        /// <summary>
        /// Static, so the typefaces are loaded from assets once and shared by every walkthrough
        /// page.
        /// </summary>
        static Typeface headingFont = null;
        static Typeface subHeadingFont = null;
        ImageView backdrop;

        const string firstWalkthrough = "Walkthrough-";
        const string secondWalkthrough = "Second_Walkthrough-";
        private int imageId;

        public WalkthroughFragment (int index, int contentId, int imageId, int? barBackground = null, WalkthroughType? type = null)
        {
            this.contentId = contentId;
            // Resources cannot be read in the constructor because the fragment is not attached
            // yet, so the color lookup waits for Initialize; until then Color is null.
            this.Initialize += (s, e) => {

                if (barBackground.HasValue)
                    this.barBackground = Resources.GetColor (barBackground.Value);

            };
            this.index = index;
            this.imageId = imageId;
            this.type = type.Value;
        }



        public override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);
        }


        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate (this.contentId, container, false);
            // Only headingFont is tested, but both fonts are set together, so the check holds for
            // subHeadingFont too.
            if (headingFont == null)
            {
                headingFont = Typeface.CreateFromAsset (Activity.Assets, "fonts/SourceSansPro-Bold.otf");
                subHeadingFont = Typeface.CreateFromAsset (Activity.Assets, "fonts/SourceSansPro-Regular.otf");
            }
            backdrop = view.FindViewById<ImageView> (Resource.Id.backdrop);
            backdrop.Tag = index;
            SetupText (view);

            // Raised as the last step, so handlers run with the view inflated and the fragment
            // attached.
            if (Initialize != null)
                Initialize (this, new EventArgs ());

            return view;
        }

        protected virtual void SetupText (View view)
        {
            TextView mainText = view.FindViewById<TextView> (Resource.Id.main_text);
            TextView subText = view.FindViewById<TextView> (Resource.Id.sub_text);

            // Either text view may be missing from a layout, and a missing one is skipped.
            if (subText != null)
                subText.SetTypeface (subHeadingFont, TypefaceStyle.Normal);
            if (mainText != null)
                mainText.SetTypeface (headingFont, TypefaceStyle.Normal);
        }

        /// <summary>
        /// Shared transparent drawable swapped into backdrops in OnDestroy.
        /// </summary>
        static ColorDrawable blank = new ColorDrawable (Android.Graphics.Color.Transparent);

        public override void OnResume ()
        {
            Runtime rt = Runtime.GetRuntime();//finding out RAM runtime info
            // The sample size grows with heap use as 4 × used/max, truncated. A heap using 128 of
            // 256 MB gives 2, which decodes at half width and height. A 3 is rounded down to 2 by
            // the decoder. Under a quarter full gives 0, which the decoder treats like 1, so the
            // image loads at full size.
            int downscale = (int)(4 * ((double)rt.TotalMemory() / (double)rt.MaxMemory()));

            // InScaled false skips density scaling, so only InSampleSize shrinks the image.
            BitmapFactory.Options options = new BitmapFactory.Options()
            {
                InScaled = false,
                InSampleSize = downscale,
            };
            
            
            // Runs on every resume, so the image is decoded again each time the page comes back to
            // the foreground.
            Android.Graphics.Bitmap bitmap = BitmapFactory.DecodeResource(Resources, imageId, options);
            backdrop.SetImageBitmap(bitmap);
            backdrop.RequestLayout();
            base.OnResume ();
        }

        public override void OnPause ()
        {
            base.OnPause ();
        }

        public override void OnDestroy()
        {
            Drawable drawable = backdrop.Drawable;
            // Only a bitmap drawable owns a bitmap to release; any other drawable is left as it
            // is.
            if (drawable is BitmapDrawable)
            {
                Java.Lang.Object obj = backdrop.Drawable;
                var bitmapDrawable = obj as BitmapDrawable;

                Bitmap bitmap = bitmapDrawable.Bitmap;
                bitmap.Recycle();
                bitmap.Dispose();
                // The view is pointed at the blank drawable so it no longer draws the recycled
                // bitmap.
                backdrop.SetImageDrawable(blank);
                obj.Dispose(); //disposes of the bitmap drawable's memory
                System.GC.Collect();//collect garbage

            }
            base.OnDestroy();
        }

        /// <summary>
        /// Null until Initialize has run, and always null for pages built without a bar background.
        /// </summary>
        public Color? Color
        {
            get
            {
                return barBackground;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// First-walkthrough pages 1 to 5 pass no bar background, so their Color stays null.
    /// </summary>
    public class Walkthrough1 : WalkthroughFragment
    {
        public Walkthrough1 ():base(1, Resource.Layout.walkthrough_layout_1, Resource.Drawable.Walkthrough_1, type:WalkthroughType.firstWalkthrough)
        {

        }
    }
    public class Walkthrough2 : WalkthroughFragment
    {
        public Walkthrough2():base(2, Resource.Layout.walkthrough_layout_2, Resource.Drawable.Walkthrough_2, type: WalkthroughType.firstWalkthrough)
        {

        }
    }

    public class Walkthrough3 : WalkthroughFragment
    {
        public Walkthrough3() : base(3, Resource.Layout.walkthrough_layout_3, Resource.Drawable.Walkthrough_3, type: WalkthroughType.firstWalkthrough)
        {

        }
    }
    public class Walkthrough4 : WalkthroughFragment
    {
        public Walkthrough4() : base(4, Resource.Layout.walkthrough_layout_4, Resource.Drawable.Walkthrough_4, type: WalkthroughType.firstWalkthrough)
        {

        }
    }

    public class Walkthrough5: WalkthroughFragment
    {
        public Walkthrough5() : base(5, Resource.Layout.walkthrough_layout_5, Resource.Drawable.Walkthrough_5, type: WalkthroughType.firstWalkthrough)
        {

        }
    }

    /// <summary>
    /// The colors are resolved values, while LeftArrow and RightArrow hold drawable resource ids,
    /// not colors.
    /// </summary>
    public class ColorConfig
    {
        public Color? BarBackground { get; set; }
        public Color? Highlights { get; set; }
        public Color? Normal { get; set; }
        public int? LeftArrow { get; set; }
        public int? RightArrow { get; set; }
    }

    public abstract class SecondWalkthroughFragment : WalkthroughFragment
    {

        ColorConfig colorConfig;
        /// <summary>
        /// Null until the page's view has been created and Initialize has fired.
        /// </summary>
        public ColorConfig ColorConfig
        {
            get
            {
                return colorConfig;
            }
        }
        public SecondWalkthroughFragment(int index, int contentId, int imageId, int barBackground, int highlights, int normal, int leftArrow, int rightArrow) :
            base(index, contentId, imageId, barBackground, type: WalkthroughType.secondWalkthrough)
        {
            // Handlers run in subscription order, so this follows the base handler, and barBackground is
            // resolved twice: once for Color, once here.
            Initialize += (sender, e) =>
            {
                colorConfig = new ColorConfig()
                {
                    BarBackground = GetColor(barBackground),
                    Highlights = GetColor(highlights),
                    Normal = GetColor(normal),
                    LeftArrow = leftArrow,
                    RightArrow = rightArrow
                };
            };
        }

        /// <summary>
        /// Works only while the fragment is attached, which is why it is called from the Initialize
        /// handler.
        /// </summary>
        public Color GetColor (int resId)
        {
            return Resources.GetColor (resId);
        }

        /// <summary>
        /// Empty override, so these pages keep the typefaces from their layouts, though the shared
        /// fonts are still loaded in OnCreateView.
        /// </summary>
        protected override void SetupText (View view)
        {
            
        }
    }
    /// <summary>
    /// Second-walkthrough pages number from 1 again. Each supplies its own layout, backdrop, bar,
    /// highlight and normal colors, and arrow drawables.
    /// </summary>
    public class SecondWalkthrough1 : SecondWalkthroughFragment
    {
        public SecondWalkthrough1() : base(1, Resource.Layout.second_walkthrough_layout_1, Resource.Drawable.Walkthrough_6,
            Resource.Color.Walkthrough_2_A, 
            Resource.Color.Walkthrough_2_A_Highlights,
            Resource.Color.Walkthrough_2_A_Normal, 
            Resource.Drawable.DigitalFootprint_Arrow_Back,
            Resource.Drawable.DigitalFootprint_Arrow_Forward)
        {

        }
    }
    public class SecondWalkthrough2 : SecondWalkthroughFragment
    {
        public SecondWalkthrough2():base(2, Resource.Layout.second_walkthrough_layout_2, Resource.Drawable.Walkthrough_7, 
            Resource.Color.Walkthrough_3_A, 
            Resource.Color.Walkthrough_3_A_Highlights, 
            Resource.Color.Walkthrough_3_A_Normal,
            Resource.Drawable.ActivityCenter_Arrow_Back, 
            Resource.Drawable.ActivityCenter_Arrow_Forward)
        {

        }
    }

    public class SecondWalkthrough3 : SecondWalkthroughFragment
    {
        public SecondWalkthrough3() : base(3, Resource.Layout.second_walkthrough_layout_3, Resource.Drawable.Walkthrough_8,
            Resource.Color.Walkthrough_4_A,
            Resource.Color.Walkthrough_4_A_Highlights,
            Resource.Color.Walkthrough_4_A_Normal,
            Resource.Drawable.ParentDashboard_Arrow_Back,
            Resource.Drawable.ParentDashboard_Arrow_Forward)
        {

        }
    }

    public class SecondWalkthrough4 : SecondWalkthroughFragment
    {
        public SecondWalkthrough4() : base(4, Resource.Layout.second_walkthrough_layout_4, Resource.Drawable.Walkthrough_9,
            Resource.Color.Walkthrough_1_A,
            Resource.Color.Walkthrough_1_A_Highlights,
            Resource.Color.Walkthrough_1_A_Normal,
            Resource.Drawable.General_Arrow_Back,
            Resource.Drawable.General_Arrow_Forward)
        {

        }
    }
}
