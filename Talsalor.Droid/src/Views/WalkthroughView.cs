/*
 * Runs a five-page first walkthrough in a full-screen, portrait-only activity. TabsAdapter creates
 * each page fragment from a registered type, records its color and reports each page to Segment
 * when it initializes. PageChangeListener watches scroll offsets to request background updates
 * from the activity. It raises WalkthroughFinished once, when the user drags on past the last
 * page, and that sends the activity to the landing page. The arrow buttons, the skip button and
 * the Back key move between pages or leave, and the activity finishes itself when stopped.
 */
using System;
using Android.App;
using Android.OS;
using Talsalor.ViewModels;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Java.Lang;
using System.Collections.Generic;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Graphics;
using Talsalor.Droid.Pager;
using Android.Graphics.Drawables.Shapes;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Services;
using Android.Content;

namespace Talsalor.Droid.Views
{
	internal class PageChangeListener : global::Java.Lang.Object, ViewPager.IOnPageChangeListener
	{
		private IWalkthrough view;
		private FragmentStatePagerAdapter adapter;
		private int selectedIndex;
		/// <summary>
		/// Armed by a scroll state change on the final page; the next OnPageScrolled clears it
		/// unless that call finishes the walkthrough.
		/// </summary>
		bool mPageEnd;
		/// <summary>
		/// Keeps WalkthroughFinished to at most one raise per listener.
		/// </summary>
		bool callHappened;
		/// <summary>
		/// Direction of the last background request: 1 toward the next page, -1 back to the current
		/// one, and 0 for none since the pager settled or went idle.
		/// </summary>
		int colorDirection;
		WalkthroughType walkthroughType;
		const string firstWalkthrough = "Walkthrough-";
		const string secondWalkthrough = "Second_Walkthrough-";
		/// <summary>
		/// Page and offset from the last scroll callback that counted; null before the first
		/// callback.
		/// </summary>
		Tuple<int, float> lastposition;

		public event EventHandler WalkthroughFinished;

		public PageChangeListener(IWalkthrough view, FragmentStatePagerAdapter adapter, WalkthroughType walkthrough) 
		{
			this.view = view;
			this.adapter = adapter;
			this.walkthroughType = walkthrough;
		}

		public void OnPageScrollStateChanged(int state)
		{
			if (state == ViewPager.ScrollStateSettling) {
				colorDirection = 0;
			}
			if(state == ViewPager.ScrollStateIdle)
			{
				colorDirection = 0;
			}

			// Any state change while the last page is selected, such as the start of a drag past
			// the end, arms mPageEnd.
			if (this.selectedIndex == adapter.Count - 1)
			{
				mPageEnd = true;
			}
			else
			{
				mPageEnd = false;
			}
		}

		/// <summary>
		/// delta is the old offset minus the new one, so a negative delta means the next page is
		/// coming in. For example, at position 1 a move from 0.4 to 0.6 gives a delta of -0.2 with
		/// an offset over 0.5, so page 2's background is requested once and colorDirection becomes
		/// 1.
		/// </summary>
		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
			if (lastposition == null)
			{
				lastposition = new Tuple<int, float>(position, positionOffset);
			}
			if (lastposition.Item1 == position)
			{
				var delta = lastposition.Item2 - positionOffset;
				if (delta < 0)
				{
					if (delta < .1)
					{
						if (positionOffset > .5 && colorDirection < 1) {
							view.UpdateBackground(position+1);
							colorDirection = 1;
						}
						lastposition = new Tuple<int, float>(position, positionOffset);
					}
				}
				else if (delta > 0)
				{
					// Backward moves count only above 0.1, because lastposition is not updated for
					// smaller ones. Starting from 0.7, the offsets 0.65 and then 0.55 are both
					// compared with 0.7, so only the second (delta 0.15) counts.
					if (delta > .1)
					{
						if (positionOffset < .5 && colorDirection > -1) {
							view.UpdateBackground(position);
							colorDirection = -1;
						}
						lastposition = new Tuple<int, float>(position, positionOffset);
					}
				}
			}
			else
			{
				// A new page index restarts tracking, and the background follows it unless a
				// direction is still in effect.
				lastposition = new Tuple<int, float>(position, positionOffset);
				if (colorDirection == 0) {
					view.UpdateBackground(position);
				}
			}

			// The finish fires only while the scroll stays on the selected final page; any other
			// scroll disarms mPageEnd.
			if(mPageEnd && position == this.selectedIndex && !callHappened) {
				mPageEnd = false;
				callHappened = true;
				if(WalkthroughFinished != null)
					WalkthroughFinished(this, new EventArgs());
			}
			else {
				mPageEnd = false;
			}
		}

		public void OnPageSelected(int position)
		{
			this.selectedIndex = position;
			if (position != adapter.Count - 1)
            {
                mPageEnd = false;
            }
		}


	}

	[Activity(Label = "Walk Through", NoHistory = true, Icon = "@drawable/ic_launcher", ConfigurationChanges = Android.Content.PM.ConfigChanges.ScreenSize | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.KeyboardHidden, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class WalkthroughView : MvvmFragmentActivity<WalkthroughViewModel>, IWalkthrough
	{

		CirclePageIndicator mIndicator;
		ViewPager viewPager;
		RelativeLayout bottomBar;
		const string firstWalkthrough = "Walkthrough-";
		const string noParentId = "No Parent ID Yet";

		Color? previousColor;
		TabsAdapter mTabsAdapter;
		Button skipButton;

		public override void OnBackPressed()
		{
			// Back steps to the previous page and leaves the activity only from the first page.
			if (viewPager.CurrentItem > 0) {
				viewPager.CurrentItem = viewPager.CurrentItem - 1;
			} else {
				base.OnBackPressed ();
			}
		}

		public override Android.Views.View OnCreateView(string name, Context context, Android.Util.IAttributeSet attrs)
		{
			return base.OnCreateView(name, context, attrs);
		}

		protected override void OnCreate(Bundle bundle)
		{
			// Window features must be requested before a content view is set, which happens in
			// OnViewModelSet.
			this.RequestWindowFeature(Android.Views.WindowFeatures.NoTitle);
			this.Window.SetFlags(Android.Views.WindowManagerFlags.Fullscreen, Android.Views.WindowManagerFlags.Fullscreen);
			base.OnCreate (bundle);
			Window.DecorView.SetBackgroundColor(Resources.GetColor(global::Android.Resource.Color.Black));
		}

		protected override void OnViewModelSet()
		{
			base.OnViewModelSet();

			SetContentView(Resource.Layout.walkthrough_detail_view);
			viewPager = this.FindViewById<ViewPager> (Resource.Id.viewPager);
			this.mTabsAdapter = new TabsAdapter(this, this.viewPager);
			mTabsAdapter.Add<Walkthrough1>();
			mTabsAdapter.Add<Walkthrough2>();
			mTabsAdapter.Add<Walkthrough3>();
			mTabsAdapter.Add<Walkthrough4>();
			mTabsAdapter.Add<Walkthrough5>();
			this.viewPager.Adapter = mTabsAdapter;

			viewPager.SetPageTransformer(true, new DepthPageTransformer());

			mIndicator = this.FindViewById<CirclePageIndicator> (Resource.Id.indicator);
			mIndicator.SetViewPager(this.viewPager);
			// Finishing by swipe reports WalkthroughFinish with false and -1 and opens the landing
			// page, as the forward button does on the last page.
			PageChangeListener pageChangeListener = new PageChangeListener(this, mTabsAdapter, WalkthroughType.firstWalkthrough);
			pageChangeListener.WalkthroughFinished += (sender, e) => {
				Talsalor.Droid.AnalyticsUtils.Analytics.WalkthroughFinish(false, -1);
				ViewModel.GotoLandingPage();
			};
			mIndicator.SetOnPageChangeListener(pageChangeListener);

			this.bottomBar = this.FindViewById<RelativeLayout> (Resource.Id.walkthrough_detail_bottom_bar);

			// This button moves forward one page and reports the new index; on the last page it
			// finishes the walkthrough and closes the activity.
			this.FindViewById<ImageButton> (Resource.Id.button_action_back).Click += (s, e) => {
				if (viewPager.CurrentItem < mTabsAdapter.Count - 1) {
					viewPager.CurrentItem = viewPager.CurrentItem + 1;
					Talsalor.Droid.AnalyticsUtils.Analytics.Walkthrough(viewPager.CurrentItem);
				} else {
					Talsalor.Droid.AnalyticsUtils.Analytics.WalkthroughFinish(false, -1);
					ViewModel.GotoLandingPage();
					this.Finish();
				}
			};

			this.FindViewById<ImageButton> (Resource.Id.button_action_next).Click += (s, e) => {
				if (viewPager.CurrentItem > 0) {
					viewPager.CurrentItem = viewPager.CurrentItem - 1;
					Talsalor.Droid.AnalyticsUtils.Analytics.Walkthrough(viewPager.CurrentItem);
				}
			};
			skipButton = this.FindViewById<Button>(Resource.Id.button_action_skip);
			skipButton.Click += (s, e) =>
			{
				// Segment gets a one-based slide number (index 1 is slide 2), while
				// WalkthroughFinish gets the zero-based index.
				var slideNum = viewPager.CurrentItem + 1;
				var properties = new Segment.Model.Properties();
				properties.Add("slideNumber", slideNum);
				Segment.Analytics.Client.Track(noParentId, AnalyticsEventNames.SkippedFirstWalkthrough, properties, new Segment.Model.Options().SetContext(Talsalor.Droid.Helpers.TrackingContext.Instance));
				Talsalor.Droid.AnalyticsUtils.Analytics.WalkthroughFinish(true, viewPager.CurrentItem);
				ViewModel.GotoLandingPage();
				this.Finish();
				};

			SetInitialBarBackground(mTabsAdapter);

			// The flags are ORed into the current visibility bits so the bits already set stay
			// set.
			IfExpr(v => (int)v >= (int)BuildVersionCodes.Kitkat, () => {
				var decorView = this.Window.DecorView;

				var uiOptions = (int)decorView.SystemUiVisibility;
				uiOptions |= (int)global::Android.Views.SystemUiFlags.LowProfile;
				uiOptions |= (int)global::Android.Views.SystemUiFlags.Fullscreen;
				uiOptions |= (int)global::Android.Views.SystemUiFlags.HideNavigation;
				uiOptions |= (int)global::Android.Views.SystemUiFlags.Immersive;

				decorView.SystemUiVisibility = (global::Android.Views.StatusBarVisibility)uiOptions;
			});
		}

		void SetInitialBarBackground(TabsAdapter mTabsAdapter)
		{
			this.BarBackground = new Color(0, 188, 212);		
		}

		protected override void OnResume()
		{
			base.OnResume();
		}
		protected override void OnStop()
		{
			base.OnStop();
			this.Finish();
		}

		#region IWalkthrough implementation

		public void UpdateBackground(int position) {
		}

		/// <summary>
		/// The setter needs a non-null value, because Value on an empty Color? throws. The first
		/// color is set directly, and later ones cross-fade from the previous color over 250 ms.
		/// </summary>
		public Color? BarBackground {
			get { return this.previousColor; }
			set {
				if (this.previousColor != null) {
					var colorDrawable = new TransitionDrawable (new Drawable [] {
						new ColorDrawable (this.previousColor.Value),
						new ColorDrawable (value.Value)
					});

					colorDrawable.CrossFadeEnabled = true;
					bottomBar.Background = colorDrawable;
					colorDrawable.StartTransition(250);
				} else {
					bottomBar.Background = new ColorDrawable (value.Value);
				}
				this.previousColor = value;
			}
		}
		#endregion
	}

	public class TabsAdapter : Android.Support.V4.App.FragmentStatePagerAdapter
	{
		FragmentActivity activity;
		List<Type> fragments = new List<Type> ();
		public TabsAdapter(FragmentActivity activity, ViewPager pager) : base(activity.SupportFragmentManager) {
			this.activity = activity;
		}

		const string firstWalkthrough = "Walkthrough-";
		const string noParentId = "No Parent ID Yet";

		public void Add<T>() where T : Android.Support.V4.App.Fragment {
			this.fragments.Add(typeof(T));
		}

		Dictionary<int, Color?> colors = new Dictionary<int, Color?>();
		/// <summary>
		/// Each registered type needs a public parameterless constructor and must be a
		/// WalkthroughFragment, since the as-cast result is read at once. The page's color is saved
		/// by position, and Initialize reports a one-based name, so position 0 is tracked as
		/// Walkthrough-1.
		/// </summary>
		public override Android.Support.V4.App.Fragment GetItem(int position) {
			System.Console.WriteLine("Requesting {0}", position);
			var fragment = System.Activator.CreateInstance(this.fragments [position]) as WalkthroughFragment;
			colors[position] = fragment.Color;

			fragment.Initialize += (sender, e) => {
				var screenNum = position + 1;
				Segment.Analytics.Client.Page(noParentId, firstWalkthrough+screenNum.ToString(), new Segment.Model.Properties(), new Segment.Model.Options().SetContext(Talsalor.Droid.Helpers.TrackingContext.Instance));
				Segment.Analytics.Client.Screen(noParentId, firstWalkthrough+screenNum.ToString(), new Segment.Model.Properties(), new Segment.Model.Options().SetContext(Talsalor.Droid.Helpers.TrackingContext.Instance));

			};

			return fragment;
		}

		public override int Count { get { return this.fragments.Count; } }

		public override void DestroyItem(global::Android.Views.View container, int position, global::Java.Lang.Object @object)
		{
			System.Console.WriteLine("Destroy");
			base.DestroyItem(container, position, @object);
		}

		public Color? GetColor(int index)
		{
			// Throws KeyNotFoundException for a position that GetItem has not yet created.
			return this.colors [index];
		}
	}
}
