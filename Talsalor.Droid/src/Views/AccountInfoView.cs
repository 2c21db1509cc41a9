using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Talsalor.Droid.Components;
using Talsalor.Droid.Facebook;
using Talsalor.Droid.Helpers;
using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using System;
using System.Collections.Generic;
using System.Linq;
using com.talsalor.model;
using Xamarin.Facebook;
using Com.Syncfusion.Charts;
using Android.Animation;
using Talsalor.Droid.Charts;
using Android.Text;
using Android.Text.Style;
using System.Text.RegularExpressions;
using Java.Text;
using Java.Util;
using Android.App;
using Talsalor.Services;
using IRunnable = Java.Lang.IRunnable;
using Xamarin.Facebook.AppEvents;
using Android.Graphics.Drawables;
using Xamarin.Facebook.Share.Widget;
using Segment;

namespace Talsalor.Droid.Views
{
	[Helpers.MenuItem(Talsalor.ViewModels.MenuItem.Home)]
    public class AccountInfoView : MvvmFragment<AccountInfoViewModel>, IHasCoachMarks
    {
        private static readonly List<string> PERMISSIONS = new List<string> { "publish_actions" };
        private static readonly List<string> READPERMISSIONS = new List<string> { "email", "user_likes", "user_friends", "user_games_activity" };
        private Bitmap img;
        private ImageView welcomeBackHeader;
        ILoggerService logger;
        Guid parentId;
        bool hasParentId;

		LinearLayout chartHolder;
		Xamarin.Facebook.ICallbackManager callbackManager;
		ShareDialog shareDialog;
		FacebookShare sharer;
		LinearLayout clickLayout;
		View glow;


		public AccountInfoView(ILoggerService logger) : base (Resource.Layout.accountinfo)
        {
            this.logger = logger;
        }

        public override void OnViewModelSet()
        {
            base.OnViewModelSet();
            // Each refresh replaces the chart instead of updating it, because SetupChart builds a
            // new SfChart and stores it in currentChart.
            ViewModel.RefreshCompleted += (s, e) =>
            {
                try
                {
                    Activity.RunOnUiThread(() =>
                                           {
                        // The old chart must be removed before SetupChart overwrites currentChart,
                        // or the old view would remain in the holder with no reference to it.
                        if(currentChart != null)
                        {
                            chartHolder.RemoveView(currentChart);
                            currentChart = null;
                        }
                        chartHolder.AddView(SetupChart(ViewModel.CurrentLimit));
                                               chartHolder.RequestLayout();
                                               // Safe only after AddView, because SetupChart has
                                               // just set currentChart.
                                               currentChart.RequestLayout();
                        SetAllowanceStatement(remainingSentence);
                    });
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message, ex);
                }
            };
        }

        /// <summary>
        /// Splits a resource sentence with two placeholders, such as "You have {0} of {1} left",
        /// into five groups; the groups starting with a digit are the placeholder indexes used for
        /// highlighting.
        /// </summary>
        public static Regex regex = new Regex(@"(.*){(.*)}(.*){(.*)}(.*)", RegexOptions.CultureInvariant | RegexOptions.Compiled);

        SfChart currentChart;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            //View Setup
            welcomeBackHeader = view.FindViewById<ImageView>(Resource.Id.welcomeBackHeader);

            int cornerRadius = Resources.GetDimensionPixelSize(Resource.Dimension.rounded_corner);
            var src = (BitmapDrawable)Resources.GetDrawable(Resource.Drawable.clock_logo);
            img = Images.RoundedCorners(src.Bitmap, Activity, cornerRadius, Color.White);
            welcomeBackHeader.SetImageBitmap(img);
            welcomeBackHeader.SetAdjustViewBounds(true);
            welcomeBackHeader.Invalidate();

            var welcomeLabel = view.FindViewById<TextView>(Resource.Id.welcomeLabel);
            var timerControl = view.FindViewById<TalsalorCountdown>(Resource.Id.timer);

			chartHolder = view.FindViewById<LinearLayout>(Resource.Id.chart);
			remainingSentence = view.FindViewById<TextView>(Resource.Id.remainingSentence);

			// The chart and sentence are built before bindings apply, so ViewModel.CurrentLimit
			// must already be set when the view is created.
			var sfChart = SetupChart(ViewModel.CurrentLimit);
            chartHolder.RemoveAllViews();
            chartHolder.AddView(sfChart);
			SetAllowanceStatement(remainingSentence);

            this.Bindings.Bind<TalsalorCountdown>(timerControl).For(x => x.Period).To(x => x.TimeLeft);
            this.Bindings.Bind<TextView>(welcomeLabel).For(x => x.Text).To(x => x.ParentName).WithConversion (new Converters.StringFormatConverter(Resources.GetString(Resource.String.appname)));

			this.Bindings.Apply();

			// Page and Screen are both sent for the same visit, keyed by the parent id;
			// AccountInfo.Parent must not be null here.
			Analytics.Client.Page(AccountInfo.Parent.Id.ToString(), "Home", new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
			Analytics.Client.Screen(AccountInfo.Parent.Id.ToString(), "Home", new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));

			return view;
        }

		public override void OnCreate (Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);

			// The Facebook SDK must be initialised before any Facebook call, including the
			// AppEventsLogger calls in OnResume and OnPause.
			FacebookSdk.SdkInitialize (this.Activity.ApplicationContext);
			Console.WriteLine ("App Signature: {0}", FacebookSdk.GetApplicationSignature (this.Activity));
		}

		private void SetupFacebookIntegration(Button facebookButton, Button facebookPost, Bundle bundle)
		{
			callbackManager = CallbackManagerFactory.Create();

			if (facebookButton != null)
			{
				facebookButton.Click += (s, e) =>
			    {
			        Xamarin.Facebook.Login.LoginManager.Instance.LogInWithReadPermissions(this, READPERMISSIONS);
			    };
			}

			sharer = new FacebookShare(this.Activity, bundle);
			sharer.Success += (s, postId) =>
			{
				Toast.MakeText(Android.App.Application.Context, "Posted", ToastLength.Long).Show();
			};

			sharer.Cancelled += (s) =>
			{
				Toast.MakeText(Android.App.Application.Context, "Cancelled", ToastLength.Long).Show();
			};

			sharer.Error += (s, error) =>
			{
				Toast.MakeText(Android.App.Application.Context, error.Message, ToastLength.Long).Show();
			};

			facebookPost.Click += (s, e) =>
			{
				sharer.Share(new FacebookPost
				       {
				           Title = "Shhh...",
				           Description = "It's a secret",
				           ContentUrl = "http://www.sharelink.example"
				       });
			};

			new Action(() =>
			{
				var isAlreadyLoggedIn = AccessToken.CurrentAccessToken != null;
				// Runs once at setup; facebookButton is dereferenced here even though the null
				// check above allowed it to be null.
				facebookButton.Visibility = isAlreadyLoggedIn ? ViewStates.Gone : ViewStates.Visible;
			}).Invoke();

		}

        public override void OnActivityResult(int requestCode, int resultCode, Android.Content.Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // callbackManager is only created in SetupFacebookIntegration, so it must have run
            // before any activity result arrives.
            callbackManager.OnActivityResult(requestCode, resultCode, data);
        }
        public override void OnResume()
        {
            base.OnResume();
            ViewModel.Refresh();

            // The parent id is captured in OnPause, so AppOpened is only tracked when returning to
            // the screen, not on the first resume.
            if (hasParentId)
            {
                Analytics.Client.Track(parentId.ToString(), AnalyticsEventNames.AppOpened, new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
            }
			
            chartHolder.RequestLayout();
            // currentChart is set by OnCreateView, which runs before OnResume.
            currentChart.RequestLayout();

			AppEventsLogger.ActivateApp(this.Activity);
			HideSoftKeyboard(this.View);
        }

        public override void OnPause()
        {
            base.OnPause();
            if (AccountInfo.Parent != null)
            {
                parentId = AccountInfo.Parent.Id;
                hasParentId = true;
            }
            else
            {
                hasParentId = false;
            }
			AppEventsLogger.DeactivateApp(this.Activity);
        }

        SfChart SetupChart(com.talsalor.model.Limit limit)
        {
            var data = new ObservableArrayList();
            // Spent is Amount minus Balance; with Amount 20 and Balance 5 the pie shows 15 spent
            // and 5 left.
            var moneyLeft = limit.Balance;
            var moneySpent = limit.Amount - limit.Balance;
            data.Add(new ChartDataPoint("Money Spent", moneySpent));
            data.Add(new ChartDataPoint("Money Left", moneyLeft));
            var series = new PieSeries
            {
                DataSource = data,
                ExplodeIndex = 3,
                DataMarkerPosition = Com.Syncfusion.Charts.Enums.CircularSeriesDataMarkerPosition.Inside
            };

            currentChart = new SfChart(Activity);
            currentChart.Legend.Visibility = Com.Syncfusion.Charts.Enums.Visibility.Gone;

            // The listener gets the chart instance, so each new chart gets its own listener.
            currentChart.ViewTreeObserver.AddOnGlobalLayoutListener(new ChartLayoutListener(currentChart));
            
            currentChart.PrimaryAxis = new CategoryAxis
            {
                Title = { Text = "Money" },
            };

            series.DataMarker.ShowLabel = true;
            series.ColorModel.CustomColors = new List<Java.Lang.Integer> { (Java.Lang.Integer)(Java.Lang.Object)Android.Graphics.Color.LightGray.ToArgb(), (Java.Lang.Integer)(Java.Lang.Object)Android.Graphics.Color.Cyan.ToArgb() };
            series.ColorModel.ColorPalette = Com.Syncfusion.Charts.Enums.ChartColorPalette.Custom;

			// Label backgrounds are cleared only while both values are below 999.
			if (moneyLeft < 999 && moneySpent < 999)
				series.DataMarker.LabelStyle.BackgroundColor = Android.Graphics.Color.Transparent.ToArgb();

			// With nothing spent, the spent slice at position 0 is dropped and the single
			// remaining slice is coloured dark blue.
			if (moneySpent <= 0)
            {
                data.Remove(0);
                Android.Graphics.Color dark_blue = Resources.GetColor(Resource.Color.dark_blue);
                series.ColorModel.CustomColors = new List<Java.Lang.Integer> { (Java.Lang.Integer)(Java.Lang.Object)dark_blue.ToArgb() };
            }

			// LabelFormat carries the symbol of the limit's currency, as the sentence below does.
			series.DataMarker.LabelStyle.LabelFormat = Currency.GetInstance(limit.CurrencyCode).Symbol + "0";
			series.DataMarker.LabelStyle.TextSize = Resources.GetDimension(Resource.Dimension.count_down_text);

            currentChart.Series.Add(series);


            return currentChart;
        }

        TextView remainingSentence;
        void SetAllowanceStatement(TextView allowanceSentence)
        {
            var factory = new SpannableFactory();
            string originalStatement = Resources.GetString(Resource.String.current_allowance_sentence);
            // Empty pieces produced by the split are dropped so s[0] below is always valid.
            var sections = regex.Split(originalStatement).Where (x => !String.IsNullOrEmpty (x));

            // CurrencyCode must be a valid ISO 4217 code, or Currency.GetInstance throws.
            var currency = Currency.GetInstance(ViewModel.CurrentLimit.CurrencyCode);

            NumberFormat format = NumberFormat.CurrencyInstance;
            format.Currency = currency;

            String moneyLeft = format.Format(ViewModel.CurrentLimit.Balance);
            String allowance = format.Format(ViewModel.CurrentLimit.Amount);

            var inflatedStatement = String.Format(originalStatement, moneyLeft, allowance);

            var spannableAllowance = factory.NewSpannable(inflatedStatement);
            int index = -1;
            foreach (string s in sections)
            {
                // Only placeholder-index pieces start with a digit; plain text pieces are assumed
                // not to.
                if (Char.IsDigit(s[0]))
                {
                    // Rebuilds the single formatted value, for example "{1}" becomes the formatted
                    // allowance, to find its position in the full sentence.
                    var numToHighlight = String.Format("{" + s + "}", moneyLeft, allowance);
                    // Searching from just after the previous match keeps placeholders in order and
                    // handles equal amounts appearing twice.
                    index = inflatedStatement.IndexOf(numToHighlight, index+1);

                    spannableAllowance.SetSpan(new ForegroundColorSpan(Resources.GetColor(Resource.Color.orange)), index, index + numToHighlight.Length, SpanTypes.ExclusiveExclusive);
                }
            }
            allowanceSentence.SetText(spannableAllowance, TextView.BufferType.Spannable);
        }

        #region IHasCoachMarks implementation

        View IHasCoachMarks.CoachLayout(LayoutInflater inflater)
        {
            try
                {
                // The coach overlay is shown only until "cm_infoScreen" is recorded as seen;
                // returning null means no overlay.
                if ((!ViewModel.HasSeenCoachMark("cm_infoScreen")))
                {
                    var view = inflater.Inflate(Resource.Layout.home_view_coach, null);

                    var passthrough = view.FindViewById<FramePassthrough>(Resource.Id.framePassthrough);
                    clickLayout = view.FindViewById<LinearLayout>(Resource.Id.clickLayout);
                    var dismiss = view.FindViewById<ImageButton>(Resource.Id.dismiss);
                    var overlay = view.FindViewById<RelativeLayout>(Resource.Id.overlay);
					glow = view.FindViewById<View>(Resource.Id.glow);

                    // Posted so the background animation starts after the view is attached.
                    glow.Post(new Java.Lang.Runnable(() =>
                    {
                        AnimationDrawable frameAnimation = (AnimationDrawable)glow.Background;
                        if (!frameAnimation.IsRunning)
                            frameAnimation.Start();
                    }));

                    passthrough.Touched += (sender, e) =>
             {
                 if (e.Event == MotionEventActions.Down)
                 {
                     //Check the view we are touching.
                     if (e.View is ImageView)
                     {
                         // Tapping the image reveals the overlay and hides the click prompt.
                         overlay.Visibility = ViewStates.Visible;
                         clickLayout.Visibility = ViewStates.Gone;
                         e.Handled = true;
                     }
                     if (e.View is ImageButton)
                     {
                         // Tapping the dismiss button clears all coach marks and records this one
                         // as seen.
                         e.Handled = false;
                         (this.Activity as ICoachMarksHost).ClearCoachMarks();
                         ViewModel.CoachMarkShown("cm_infoScreen");
                     }
                 }
             };

                    return view;
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message, ex);
                return null;
            }
        }

        string IHasCoachMarks.CoachName
        {
            get
            {
                return "Home";
            }
        }

        #endregion
    }
}
