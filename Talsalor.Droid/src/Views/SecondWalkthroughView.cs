/*
 * Full-screen walkthrough activity that shows four slides in a ViewPager, with a circle indicator,
 * a bottom bar, previous and next arrows, and a skip button. The UI is built once the view model
 * is set, and the button and listener handlers navigate to the account home page through it. Slide
 * colours come from the tabs adapter. The first slide's config is applied through
 * SetColorsFromConfig, and UpdateBackground applies the stored config for a given position. The
 * bar colour is held in BarBackground, whose setter cross-fades from the previous colour.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;
using Android.Support.V4.View;
using Talsalor.Droid.Helpers;
using Talsalor.Droid.Pager;
using Talsalor.ViewModels;
using Segment;
using Segment.Model;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Graphics.Drawables;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Droid.AnalyticsUtils;

namespace Talsalor.Droid.Views
{
  [Activity (Label = "How To Link", NoHistory = true, ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize )]
  public class SecondWalkthroughView : MvvmFragmentActivity<SecondWalkthroughViewModel>, IWalkthrough
  {
    CirclePageIndicator mIndicator;
    ViewPager viewPager;
    RelativeLayout bottomBar;
    ImageButton prevButton;
    ImageButton nextButton;
    const string secondWalkthrough = "Second_Walkthrough-";
    SecondWalkthroughTabsAdapter mTabsAdapter;
    Button skipButton;

    public override void OnBackPressed ()
    {
      // Back steps to the previous slide; only on the first slide does it leave through the base
      // back behaviour.
      if (viewPager.CurrentItem > 0) {
        viewPager.CurrentItem--;
      } else {
        base.OnBackPressed ();
      }
    }

    protected override void OnCreate (Bundle bundle)
    {
      // Window features must be requested before any content is set, so these calls come before
      // base.OnCreate and the content set in OnViewModelSet.
      RequestWindowFeature (WindowFeatures.NoTitle);
      Window.SetFlags (WindowManagerFlags.Fullscreen, WindowManagerFlags.Fullscreen);

      base.OnCreate (bundle);

      Window.DecorView.SetBackgroundColor (Resources.GetColor (Android.Resource.Color.Black));

    }

    /// <summary>
    /// Last colour given to BarBackground. It is null until the first assignment, which sets a
    /// plain colour without fading.
    /// </summary>
    Color? previousColor;

    protected override void OnViewModelSet ()
    {
      base.OnViewModelSet ();

      SetContentView (Resource.Layout.fragment_second_walkthrough);

      // Initilizes viewPager
      viewPager = FindViewById<ViewPager> (Resource.Id.view_pager);

      // Initilizes the indicator circles
      mIndicator = FindViewById<CirclePageIndicator>(Resource.Id.circlePageIndicator);

      // Initilizes and fills the tab adapter with four tabs.
      mTabsAdapter = new SecondWalkthroughTabsAdapter (this, viewPager);
      mTabsAdapter.Add<SecondWalkthrough1>();
      mTabsAdapter.Add<SecondWalkthrough2>();
      mTabsAdapter.Add<SecondWalkthrough3>();
      mTabsAdapter.Add<SecondWalkthrough4>();

      viewPager.Adapter = mTabsAdapter;
      viewPager.SetPageTransformer (true, new DepthPageTransformer());

      // Links the ViewPager to our circle indicator.
      mIndicator.SetViewPager (viewPager);

      // Listens to when the current slide has changed.
      var listener = new PageChangeListener (this, mTabsAdapter, WalkthroughType.secondWalkthrough);

      // Unlike the next and skip buttons, this path does not call Finish; the activity is finished
      // in OnStop once it is no longer visible.
      listener.WalkthroughFinished += delegate {
        ViewModel.GotoAccountHomePage();
      };

      mIndicator.SetOnPageChangeListener (listener);

      bottomBar = FindViewById<RelativeLayout> (Resource.Id.bottomBar);

      // Next Slide Button
      nextButton = FindViewById<ImageButton> (Resource.Id.btnNextSlide);
      nextButton.Click += delegate {
        // On the last slide (index Count - 1, which is 3 with four slides), Next logs the
        // walkthrough as finished and leaves for the account home page instead of advancing.
        if (viewPager.CurrentItem < mTabsAdapter.Count - 1) {
          viewPager.CurrentItem++;
        } else {
          Talsalor.Droid.AnalyticsUtils.Analytics.WalkthroughFinish(false, -1);
          ViewModel.GotoAccountHomePage ();
          Finish ();
        }
      };
      // Previous Slide Button
      prevButton = FindViewById<ImageButton> (Resource.Id.btnPreviousSlide);
      prevButton.Click += delegate {
        if (viewPager.CurrentItem > 0) {
          viewPager.CurrentItem--;
        }
      };
      // Skip Button
      skipButton = FindViewById<Button> (Resource.Id.btnSkip);
      skipButton.Click += delegate {
        // The reported slide number is one-based: skipping on the first slide sends 1.
        var slideNumber = (viewPager.CurrentItem + 1);
        Segment.Analytics.Client.Track(AccountInfo.Parent.Id.ToString(), AnalyticsEventNames.SkippedSecondaryWalkthrough, new Segment.Model.Properties() { { "slideNumber", slideNumber } }, new Options().SetContext(TrackingContext.Instance));
        ViewModel.GotoAccountHomePage();
        Finish();
      };

      // From API 19, sticky immersive mode hides the status and navigation bars. A swipe shows
      // them briefly without clearing the flags.
      IfExpr (x => x >= Android.OS.BuildVersionCodes.Kitkat, () => {
        var decorView = Window.DecorView;
        // The new flags are ORed into the current visibility, so bits already set are kept.
        var uiOptions = (int) decorView.SystemUiVisibility;
        uiOptions |= (int) SystemUiFlags.LowProfile;
        uiOptions |= (int) SystemUiFlags.Fullscreen;
        uiOptions |= (int) SystemUiFlags.HideNavigation;
        uiOptions |= (int) SystemUiFlags.Immersive;
        uiOptions |= (int) SystemUiFlags.ImmersiveSticky;
        decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
      });
    }

    /// <summary>
    /// Applies every colour present in the config. Unlike UpdateBackground, it applies the
    /// indicator and arrow settings even when there is no bar background.
    /// </summary>
    internal void SetColorsFromConfig(ColorConfig config)
    {
      if (config.BarBackground.HasValue)
        BarBackground = config.BarBackground.Value;
      if (config.Normal.HasValue) 
      {
        mIndicator.SetPageColor(config.Normal.Value);
        mIndicator.SetStrokeColor(config.Normal.Value);
      }
      if (config.Highlights.HasValue)
        mIndicator.SetFillColor(config.Highlights.Value);
      if(config.LeftArrow.HasValue)
        prevButton.SetImageResource(config.LeftArrow.Value);
      if(config.RightArrow.HasValue)
        nextButton.SetImageResource(config.RightArrow.Value);
    }

    protected override void OnResume ()
    {
      base.OnResume ();
    }

    protected override void OnStop ()
    {
      base.OnStop ();

      // Finishing on stop means the walkthrough is not returned to after the user leaves it.
      this.Finish ();
    }

    public void UpdateBackground (int position)
    {
      var config = mTabsAdapter.GetColors (position);

      // Indicator and arrow settings are applied only when the config also has a bar background.
      if (config.BarBackground.HasValue) {
        // The setter is skipped when the colour is unchanged, so no cross-fade runs between slides
        // that share a bar colour.
        if (config.BarBackground.Value != BarBackground) {
          BarBackground = config.BarBackground.Value;
        }
        if (config.Normal.HasValue) {
          mIndicator.SetPageColor(config.Normal.Value);
          mIndicator.SetStrokeColor(config.Normal.Value);
        }
        if (config.Highlights.HasValue) {
          mIndicator.SetFillColor(config.Highlights.Value);
        }
        if (config.LeftArrow.HasValue) {
          prevButton.SetImageResource(config.LeftArrow.Value);
        }
        if (config.RightArrow.HasValue) {
          nextButton.SetImageResource(config.RightArrow.Value);
        }
      }
    }

    public Color? BarBackground {
      get {
        return previousColor;
      }

      set {
        // With a previous colour, the bar cross-fades from it to the new one over 250 ms; the
        // first assignment sets the colour directly.
        if (previousColor != null) {
          var transition = new TransitionDrawable (
            new Drawable[] {
              new ColorDrawable (previousColor.Value),
              new ColorDrawable (value.Value)
            }
          );
          transition.CrossFadeEnabled = true;
          bottomBar.Background = transition;
          transition.StartTransition (250);
        } else {
          bottomBar.Background = new ColorDrawable (value.Value);
        }
        previousColor = value;
      }
    }
  }
}
