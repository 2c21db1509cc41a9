/*
 * Shows the game catalogue in four tabs (Featured, Top, New, All) and records the screen with
 * Segment analytics when the fragment is created. OnCreateView subscribes to changes of the view
 * model's Games. Each change fills the list from the current tab, scrolls to
 * ViewModel.SelectedGame and, the first time, positions the coach-mark overlay around the first
 * row. That overlay is built earlier in CoachLayout, which fills the topbox, bottombox, dismiss
 * and coachmark fields the Games handler relies on. The store handler opens the Play Store or
 * shows a toast; it is added when the view is built and removed in OnDestroyView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Views.Animations;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Android.OS;
using Android.Views;
using Cirrious.MvvmCross.Droid.Fragging.Fragments;
using Talsalor.Droid.Components;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.CrossCore;
using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Droid.Helpers;
using Android.Net;
using Android.Content.PM;


namespace Talsalor.Droid.Views
{
	[MenuItem(ViewModels.MenuItem.Games)]
	public class GameView : MvvmFragment<GameViewModel>, IHasCoachMarks
	{	

		/// <summary>
		/// loaded stays false until Games first arrives, so tab clicks before then do not set
		/// ItemsSource; selected is the tab index handed to SelectGamesList.
		/// </summary>
		MvxListView gameList;
	    bool loaded = false;
		int selected = 0;
        /// <summary>
        /// Package probed in OnCreateView to decide whether store links can be opened.
        /// </summary>
        const string GooglePlayStorePackageName = "com.android.vending";

        public GameView() : base (Resource.Layout.GameView) {}

        /// <summary>
        /// Parts of the coach-mark overlay; they are assigned only in CoachLayout, and only while
        /// the coach mark is unseen.
        /// </summary>
        LinearLayout topbox;
        RelativeLayout bottombox;
        ImageButton dismiss;
        LinearPassthrough coachmark;

        public override void OnViewModelSet ()
        {
            base.OnViewModelSet();

        }

        public override void OnCreate (Android.OS.Bundle savedInstanceState)
        {
            // Page and Screen are both sent under the parent account id, before base.OnCreate
            // runs.
            Segment.Analytics.Client.Page(AccountInfo.Parent.Id.ToString(), "GameList", new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
            Segment.Analytics.Client.Screen(AccountInfo.Parent.Id.ToString(), "GameList", new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
            base.OnCreate (savedInstanceState);

        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            View.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);


            var tabs = view.FindViewById<SoloTabWidget>(Resource.Id.tabs);

            tabs.LayoutId = Resource.Layout.single_tab_indicator_tall;

            // Tab order must match the indices in SelectGamesList: 0 Featured, 1 Top, 2 New, 3
            // All.
            tabs.AddTab("Featured");
            tabs.AddTab("Top");
            tabs.AddTab("New");
            tabs.AddTab("All");

            tabs.OnTabClicked += (object sender, TabClickedEventArgs e) => 
            {
                selected = e.TabIndex;
                tabs.SetCurrentTab(selected);
                // Before Games loads, only selected changes; the Games handler later reads it, so
                // the tab picked early still takes effect.
                if (loaded)
                {
                    gameList.ItemsSource = SelectGamesList(selected);
                }
            };

            tabs.SetCurrentTab(0);
        }

        public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView (inflater, container, savedInstanceState);
            
            // Local to this view, so the overlay is positioned at most once per created view even
            // if Games changes again.
            bool setup = false;
            
			gameList = view.FindViewById<MvxListView>(Resource.Id.gameList);
            ProgressBar waiting = view.FindViewById<ProgressBar>(Resource.Id.waitingIndicator);
            LinearLayout noGames = view.FindViewById<LinearLayout>(Resource.Id.noGames);

            ViewModel.ForPropertyChange (p => p.Games, (y) =>
                {
                    loaded = true;
                    gameList.ItemsSource = SelectGamesList(selected);
				
                    // Visibility follows the full Games count, not the shown tab, so a tab with an
                    // empty list still shows the list when any games exist.
                    var count = ViewModel.Games.Count;

                    gameList.Visibility = count > 0? ViewStates.Visible : ViewStates.Gone;
                    noGames.Visibility = count > 0 ? ViewStates.Gone : ViewStates.Visible;
                    waiting.Visibility = ViewStates.Gone;

					// select game
					if (!string.IsNullOrEmpty(ViewModel.SelectedGame))
					{
						// Ids are matched case-insensitively; an unknown id leaves the scroll
						// position unchanged.
						var game = ViewModel.Games.FirstOrDefault(x => x.Id.Equals(ViewModel.SelectedGame, StringComparison.InvariantCultureIgnoreCase));

						if (game != null)
						{
							// The row in the shown tab's list; -1, where that tab lacks the game,
							// selects nothing.
							var index = SelectGamesList(selected).Cast<Talsalor.Services.Game>().ToList().IndexOf(game);

							gameList.SetSelection(index);
						}

					}

                    // Boxes are sized so the gap between them frames the first row. Example: list
                    // top at window y 300, status bar 75, row 150 gives a top box 225 high and a
                    // bottom box 375 shorter than before, with a 150 top margin.
                    if (!setup && !ViewModel.HasSeenCoachMark(CoachMarks.Games.CoachName))
                    {
                        MvxListView list = View.FindViewById<MvxListView>(Resource.Id.gameList);
                        int[] list_top_bottom = new int[2];

                        list.GetLocationInWindow(list_top_bottom); //[1] becomes our top

						int statusBarHeight = StatusBarHeight;

                        int[] top_location = new int[2];
                        list.GetLocationOnScreen(top_location); //[1] becomes our bottom

                        //Set the Top Box
                        LinearLayout.MarginLayoutParams top_params = new LinearLayout.MarginLayoutParams(topbox.Width, list_top_bottom[1] - statusBarHeight);
                        topbox.LayoutParameters = new LinearLayout.LayoutParams(top_params);

                        // Row height comes from the base-class helper; it sets both the gap and
                        // the bottom box's top margin.
                        int itemHeight = MvvmFragment<GameViewModel>.GetItemHeightofListView(list, 1);

                        int under_bottom = itemHeight + list_top_bottom[1] - statusBarHeight;
                        //Set the Bottom Box
                        LinearLayout.MarginLayoutParams bottom_params = new LinearLayout.MarginLayoutParams(topbox.Width, bottombox.Height - under_bottom);
                        bottom_params.SetMargins(0, itemHeight, 0, 0);
                        bottombox.LayoutParameters = new LinearLayout.LayoutParams(bottom_params);

                        dismiss.Visibility = ViewStates.Visible;
                        coachmark.Visibility = ViewStates.Visible;
                        setup = true;

                        // Recording the mark makes later views skip both this block and the
                        // overlay in CoachLayout.
                        ViewModel.CoachMarkShown(CoachMarks.Games.CoachName);
                    }
            }, true);

			// check google play is installed
            bool isGooglePresent = true;
			// GetPackageInfo throws NameNotFoundException when the Play Store is not installed, so
			// reaching the next line means it is present.
			try
			{
                Activity.Application.PackageManager.GetPackageInfo(GooglePlayStorePackageName, 0);
			}
            catch (PackageManager.NameNotFoundException)
			{
                isGooglePresent = false;
			}


            if (isGooglePresent)
            {
                // Keeping the handler in appStoreLoad lets OnDestroyView remove this exact
                // delegate; game.Id is used as the store package id.
                ViewModel.AppStoreLoad += appStoreLoad = (Talsalor.Services.Game game) => 
                    {
						var intent = new Intent(Intent.ActionView);
                        intent.SetData(Android.Net.Uri.Parse(string.Format("market://details?id={0}",game.Id)));
						StartActivity(intent);
					};
			}
            else
            {
                ViewModel.AppStoreLoad += appStoreLoad = (Talsalor.Services.Game game) => 
                    {
                        // Without the Play Store, store requests only show this toast.
                        Toast.MakeText(this.Activity, Resource.String.google_play_missing, ToastLength.Long).Show();
                    };
            }

 
			return view;
        }

        // The store handler of the current view; it is removed with the view, so a view created
        // again from the back stack does not add a second one.
        OpenAppStore appStoreLoad;

        public override void OnDestroyView()
        {
            // Removed before base.OnDestroyView, while ViewModel is still reachable.
            ViewModel.AppStoreLoad -= appStoreLoad;
            base.OnDestroyView();
        }

		/// <summary>
		/// Indices 0 to 2 return the view model's ready-made lists; 3 and any other value return
		/// all games sorted by title. Callers cast the items to Game.
		/// </summary>
		IEnumerable SelectGamesList(int index)
		{
			switch (index)
			{
                case 0: return ViewModel.Featured;
                case 1: return ViewModel.Top;
                case 2: return ViewModel.New;
                default: return ViewModel.Games.OrderBy(x => x.Title);
                   
			}
		}

        string IHasCoachMarks.CoachName
        {
            get
            {
                return "Games";
            }
        }

        /// <summary>
        /// Returns null once the coach mark has been seen, so no overlay is added. Otherwise it
        /// inflates the overlay and stores its parts for the Games handler.
        /// </summary>
        View IHasCoachMarks.CoachLayout(LayoutInflater layoutInflater)
        {
            
            if(!ViewModel.HasSeenCoachMark(CoachMarks.Games.CoachName))
            {
                coachmark = layoutInflater.Inflate(Resource.Layout.games_coachmark, null) as LinearPassthrough;
                topbox = coachmark.FindViewById<LinearLayout>(Resource.Id.topbox);
                bottombox = coachmark.FindViewById<RelativeLayout>(Resource.Id.bottombox);
                dismiss = coachmark.FindViewById<ImageButton>(Resource.Id.dismiss);
                coachmark.CapturePassthrough = true;
                // A touch on dismiss hides the overlay and is consumed. A touch on no child view
                // hides it and passes through (Handled false). A touch on any other child is
                // consumed and the overlay stays.
                coachmark.Touched += (s, e) =>
                {
                    if (e.View != null && e.View.Equals(dismiss))
                    {
                        coachmark.Visibility = ViewStates.Gone;
                    }
                    if (e.View == null)
                    {
                        coachmark.Visibility = ViewStates.Gone;
                        e.Handled = false;
                    }
                    else
                    {
                        e.Handled = true;
                    }

                };
			
                return coachmark;
            }
			
            return null;
        }


        /// <summary>
        /// Elevation saved on resume and restored on pause. The action bar stays flat only while
        /// this screen is resumed.
        /// </summary>
        private float bar_elevation;
        /// <summary>
        /// Assumes the host is an AppCompatActivity; the cast throws otherwise.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();

            var ab = ((Android.Support.V7.App.AppCompatActivity)this.Activity).SupportActionBar;

            bar_elevation = ab.Elevation;

            ab.Elevation = 0;
        }

        public override void OnPause()
        {
            // Puts back the elevation saved in OnResume.
            base.OnPause();
            ((Android.Support.V7.App.AppCompatActivity)this.Activity).SupportActionBar.Elevation = bar_elevation;
        }
	}
}
