/*
 * Base activities that connect Android activities to MvvmCross data binding and give each screen a
 * common look and back behaviour. The non-generic base creates an Android binding context during
 * construction and routes DataContext and ViewModel through it. It also inflates layouts through
 * that context, so bindings declared in a layout attach to the view model. Setting ViewModel
 * stores it as the data context and then calls OnViewModelSet, which subclasses override to build
 * their UI. The generic subclass adds a typed ViewModel and a fluent binding set created in its
 * constructor, which subclasses fill and then apply.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Cirrious.MvvmCross.Binding.Attributes;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;
using System;
using System.Linq;
using Android.Views.InputMethods;
using Talsalor.Droid.Helpers;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Talsalor.Droid.AnalyticsUtils;

namespace Talsalor.Droid.Views
{
  public abstract class MvvmActionBarActivity<TViewModel> : MvvmActionBarActivity where TViewModel : IMvxViewModel {
    /// <summary>
    /// Created in both constructors, so it exists before any subclass constructor or override runs;
    /// subclasses add bindings through Bindings and then apply them.
    /// </summary>
    MvxFluentBindingDescriptionSet<MvvmActionBarActivity<TViewModel>, TViewModel> bindingSet;

    protected MvvmActionBarActivity () : base ()
    {
      this.bindingSet = this.CreateBindingSet<MvvmActionBarActivity<TViewModel>, TViewModel> ();
    }

    public MvxFluentBindingDescriptionSet<MvvmActionBarActivity<TViewModel>, TViewModel> Bindings {
      get {
        return this.bindingSet;
      }
    }

    protected MvvmActionBarActivity(bool approveBack) : base(approveBack)
    {
      this.bindingSet = this.CreateBindingSet<MvvmActionBarActivity<TViewModel>, TViewModel> ();
    }

    /// <summary>
    /// Hides the untyped ViewModel; the getter's cast throws InvalidCastException if a view model
    /// of another type was set. The setter goes through the base, so OnViewModelSet still runs.
    /// </summary>
    new public TViewModel ViewModel
    {
      get { return (TViewModel)base.ViewModel; }
      set { base.ViewModel = value; }
    }

    // Hides the soft keyboard
    public void HideSoftKeyboard (View view)
    {
      InputMethodManager imm = this.GetSystemService (Context.InputMethodService) as InputMethodManager;
      imm.HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.NotAlways);
    }

  }

  public abstract class MvvmActionBarActivity : MvxActionBarEventSourceActivity, IMvxAndroidView
  {
    /// <summary>
    /// When true, pressing back first asks for log-out confirmation.
    /// </summary>
    bool backMustBeApproved;

    protected MvvmActionBarActivity() : base()
    {
      // Holds the data context that DataContext, ViewModel and BindingInflate all use.
      this.BindingContext = new Cirrious.MvvmCross.Binding.Droid.BindingContext.MvxAndroidBindingContext(this, this, null);
      this.AddEventListeners();
    }

    /// <summary>
    /// Chains to the parameterless constructor first, so the binding context and event listeners
    /// are set up before the flag is stored.
    /// </summary>
    protected MvvmActionBarActivity(bool backMustBeApproved) : this() {
      this.backMustBeApproved = backMustBeApproved;
    }

    public object DataContext
    {
      get { return this.BindingContext.DataContext; }
      set { this.BindingContext.DataContext = value; }
    }

    public IMvxViewModel ViewModel
    {
      get { return this.DataContext as IMvxViewModel; }
      // The data context is set before OnViewModelSet, so overrides already see the new view
      // model.
      set { this.DataContext = value; this.OnViewModelSet(); }
    }

    public void MvxInternalStartActivityForResult(Intent intent, int requestCode)
    {
      this.StartActivityForResult(intent, requestCode);
    }

    public Cirrious.MvvmCross.Binding.BindingContext.IMvxBindingContext BindingContext
    {
      get;
      set;
    }

    public override void SetContentView(int layoutResId)
    {
      // Inflating through the binding context lets bindings in the layout attach to the current
      // data context; the result is then passed to the View overload.
      var view = this.BindingInflate(layoutResId, null);
      this.SetContentView(view);
    }

    protected virtual void OnViewModelSet()
    {
    }

    public override void OnBackPressed() {
      // Goes to the ParentActivity of each ActivityAttribute on the runtime type, inherited ones
      // included. A type with no such attribute does nothing on back, and an attribute with no
      // parent falls back to the default back action in PerformGotoParent.
      Action doBack = () => {
        foreach (ActivityAttribute activityAttribute in GetType().GetCustomAttributes(typeof(ActivityAttribute), true).Cast<ActivityAttribute>())
        {
          PerformGotoParent (activityAttribute.ParentActivity);
        }
      };

      if (!backMustBeApproved) {
        doBack();
      } else {
        // doBack runs only when the positive button is chosen; any other choice leaves the screen
        // as it is.
        this.Alert(AlertType.Confirm, "Log out", "Do you want to log out?", (clickType) => {
          if (clickType == DialogButtonType.Positive)
            doBack();
        }, false);
      }
    }


    public override void OnUserInteraction ()
    {
      base.OnUserInteraction ();
      // Every user interaction first checks the idle lock, then is reported to Security.Touch.
      Security.Check ();
      Security.Touch ();
    }

    public void ShowSoftKeyboard (View view)
    {
      // The keyboard is shown only if the view accepted focus; ShowFlags.Implicit marks the
      // request as not explicitly made by the user.
      if (view.RequestFocus ()) {
        InputMethodManager imm = this.GetSystemService (Context.InputMethodService) as InputMethodManager;
        imm.ShowSoftInput (view, ShowFlags.Implicit);
      }
    }

    /// <summary>
    /// Runs action only at or above the given API level. IfExact needs an exact match, and IfExpr
    /// takes any test of the level, for example x =&gt; x &gt;= Kitkat.
    /// </summary>
    protected void If (BuildVersionCodes atLeast, Action action) {
      if (Android.OS.Build.VERSION.SdkInt >= atLeast)
        action();
    }

    protected void IfExact (BuildVersionCodes exact, Action action) {
      if (Android.OS.Build.VERSION.SdkInt == exact)
        action ();
    }

    protected void IfExpr (Func<BuildVersionCodes, bool> expr, Action action) {
      if (expr (Android.OS.Build.VERSION.SdkInt))
        action ();
    }

    protected override void OnCreate (Bundle savedInstanceState)
    {
      // Portrait lock and window background are applied before base.OnCreate raises the creation
      // events.
      this.RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
      this.Window.DecorView.SetBackgroundColor (Resources.GetColor (Resource.Color.main_background));

      base.OnCreate (savedInstanceState);
      // From API 21 the window draws the system bar backgrounds itself.
      If (Android.OS.BuildVersionCodes.Lollipop, () => {
        unchecked {
          this.Window.SetFlags (WindowManagerFlags.DrawsSystemBarBackgrounds, WindowManagerFlags.DrawsSystemBarBackgrounds);
        }
      });
      // SupportActionBar is null when the theme has no action bar, and the styling is skipped in
      // that case.
      if (this.SupportActionBar != null) {

        this.SupportActionBar.SetDisplayUseLogoEnabled (true);
        this.SupportActionBar.SetLogo (Resource.Drawable.only_talsalor);
        this.SupportActionBar.SetDisplayShowHomeEnabled (true);
        this.SupportActionBar.SetDisplayShowTitleEnabled (false);
      }

      // The custom up arrow is set only from API 18 upward.
      If (Android.OS.BuildVersionCodes.JellyBeanMr2, () => {
        if (this.SupportActionBar != null)
          this.SupportActionBar.SetHomeAsUpIndicator (Resource.Drawable.ic_ab_back_holo_dark);
      });
    }

    protected override void OnResume ()
    {
      base.OnResume ();
      // Registered here and unregistered in OnPause, so the registration covers only the time this
      // activity is in the foreground.
      Com.Appboy.UI.Inappmessage.AppboyInAppMessageManager.Instance.RegisterInAppMessageManager(this);
    }

    protected override void OnPause ()
    {
      base.OnPause ();
      Com.Appboy.UI.Inappmessage.AppboyInAppMessageManager.Instance.UnregisterInAppMessageManager(this);
    }

    /// <summary>
    /// Navigates up to the given activity type; with no parent, the default back behaviour runs.
    /// Subclasses may override this to change the target.
    /// </summary>
    protected virtual void PerformGotoParent(Type parent)
    {
      if (parent != null)
        NavigateUpTo (new Intent (this, parent));
      else
        base.OnBackPressed ();
    }

    protected string RString (int resourceId)
    {
      return Resources.GetString (resourceId);
    }

    protected Bitmap RBitmap (int resourceId)
    {
      // Assumes the resource is a bitmap drawable; other drawable kinds throw InvalidCastException
      // at the cast.
      return ((BitmapDrawable)Resources.GetDrawable (resourceId)).Bitmap;
    }

    protected Android.Graphics.Drawables.Drawable RDrawable (int resourceId)
    {
      return Resources.GetDrawable (resourceId);
    }
  }
}
