/*
 * Shows the parent's transactions for a day, week or month, with a total above the list. The view
 * model starts loading in OnCreateView. OnViewCreated then builds the tabs and one local update
 * routine, which both the load-finished event and tab clicks call, so the list, total and label
 * track the selection stored in the view model. The load handler is kept in a field so
 * OnDestroyView can detach it. OnResume and OnPause flatten the action bar's elevation and then
 * restore it.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Cirrious.MvvmCross.Droid.Views;
using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using Android.Widget;
using Talsalor.Droid.Adapters;
using System.Linq;
using Android.Content;
using Talsalor.Droid.Components;
using System.Timers;
using Segment;
using Segment.Model;
using Talsalor.Droid.Helpers;

namespace Talsalor.Droid.Views
{
	[MenuItem(MenuItem.PaymentHistory)]
	public class TransactionHistoryView : MvvmFragment<TransactionHistoryViewModel>, IHasCoachMarks
	{
		const string TXN_HISTORY_PAGE = "TransactionHistory";

		private decimal todayTotal = 0.00M;
		private decimal weekTotal = 0.00M;
		private decimal monthTotal = 0.00M;

		float bar_elevation;
		List<Transaction> today = new List<Transaction>();
		List<Transaction> week = new List<Transaction>();
		List<Transaction> month = new List<Transaction>();

		public TransactionHistoryView () : base (Resource.Layout.transactionhistory)
		{
		}

		public string CoachName
		{
			get { return TXN_HISTORY_PAGE; }
		}

		public Android.Views.View CoachLayout(Android.Views.LayoutInflater layoutInflater)
		{
			// We're not using CoachMarks on this page
			return null;
		}

		public override void OnViewModelSet() {
			base.OnViewModelSet();
		}

		public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState) {
			// Loading starts before the base class inflates the layout; results reach the screen
			// through OnTransactionsLoaded, which is subscribed in OnViewCreated.
			ViewModel.LoadTransactions();
			return base.OnCreateView(inflater, container, savedInstanceState);
		}

		public override void OnViewCreated(Android.Views.View view, Bundle savedInstanceState) {
			base.OnViewCreated(view, savedInstanceState);

			var list = view.FindViewById<ListView>(Resource.Id.lvTxns);				
			// This first adapter shows this week's items with the "t" format, and it is replaced
			// once doUpdateDisplay runs.
			var adapter = new TransactionItemAdapter(Activity, BindingContext,"t");
			adapter.ItemsSource = ViewModel.ThisWeeksTransactions;
			list.Adapter = adapter;

			var tabs = view.FindViewById<SoloTabWidget>(global::Android.Resource.Id.Tabs);
			tabs.LayoutId = Talsalor.Droid.Components.Resource.Layout.single_tab_indicator;
			tabs.AddTab("Daily");
			tabs.AddTab("Weekly");
			tabs.AddTab("Monthly");
			// Tab indexes 0, 1 and 2 match the three AddTab calls above, and the same numbers are
			// used when casting to and from SelectedTransactionList.
			tabs.FocusCurrentTab((int)ViewModel.SelectedTransactionList);

			var dollar_total = view.FindViewById<TextView>(Resource.Id.total);
			var period_name = view.FindViewById<TextView>(Resource.Id.period);

			// Index 0, 1 or 2 picks today, this week or this month. The total is the Sum of Amount
			// formatted as currency for the current culture; for example, 12.5 and 7.5 show as
			// $20.00 under en-US. A new adapter then gets that list and a row date format. Any
			// other index only moves the tab.
			Action<int> doUpdateDisplay = (index) => {
				switch(index) {
				case 0:
					dollar_total.Text = ViewModel.TodaysTransactions.Sum(x => x.Amount).ToString("C");
					period_name.Text = "Day Total";
					var dayAdapter = new TransactionItemAdapter(Activity, BindingContext, "t");
					dayAdapter.ItemsSource = ViewModel.TodaysTransactions;
					list.Adapter = dayAdapter;
					break;
				case 1:
					dollar_total.Text = ViewModel.ThisWeeksTransactions.Sum(x => x.Amount).ToString("C");
					period_name.Text = "Week Total";
					var weekAdapter = new TransactionItemAdapter(Activity, BindingContext, "dddd");
					weekAdapter.ItemsSource = ViewModel.ThisWeeksTransactions;
					list.Adapter = weekAdapter;
					break;
				case 2:
					dollar_total.Text = ViewModel.ThisMonthsTransactions.Sum(x => x.Amount).ToString("C");
					period_name.Text = "Month Total";
					var monthAdapter = new TransactionItemAdapter(Activity, BindingContext, "ddddd, MMM dd");
					monthAdapter.ItemsSource = ViewModel.ThisMonthsTransactions;
					list.Adapter = monthAdapter;
					break;
				}

				tabs.SetCurrentTab(index);
			};

			// The handler is stored in transactionsLoaded as it is added, so OnDestroyView can
			// remove this exact delegate.
			ViewModel.OnTransactionsLoaded += transactionsLoaded = (sender, e) => doUpdateDisplay((int)ViewModel.SelectedTransactionList);
			// The selection is written to the view model first, so a later load redraws the same
			// tab.
			tabs.OnTabClicked += (s, e) => { ViewModel.SelectedTransactionList = (SelectedTransactionList)e.TabIndex; doUpdateDisplay(e.TabIndex); };

			Segment.Analytics.Client.Page(Talsalor.ViewModels.AccountInfo.Parent.Id.ToString(), TXN_HISTORY_PAGE, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
			Segment.Analytics.Client.Screen(Talsalor.ViewModels.AccountInfo.Parent.Id.ToString(), TXN_HISTORY_PAGE, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
		}

		// The load handler of the current view; it is removed with the view, so a view created
		// again from the back stack does not add a second one.
		EventHandler transactionsLoaded;

		public override void OnDestroyView() {
			// Only the stored delegate instance detaches; removing a newly written lambda would
			// match nothing.
			ViewModel.OnTransactionsLoaded -= transactionsLoaded;
			base.OnDestroyView();
		}

		public override void OnResume() {
			base.OnResume();

			// The host activity must be an AppCompatActivity, or this cast throws.
			var bar = ((Android.Support.V7.App.AppCompatActivity)this.Activity).SupportActionBar;
			// The current elevation is saved so OnPause can put it back; the flat bar lets the tabs
			// sit flush under it.
			bar_elevation = bar.Elevation;
			bar.Elevation = 0;
		}

		public override void OnPause() {
			base.OnPause();

			var bar = ((Android.Support.V7.App.AppCompatActivity)this.Activity).SupportActionBar;
			bar.Elevation = bar_elevation;
		}
	}
}
