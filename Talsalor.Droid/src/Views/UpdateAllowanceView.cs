/*
 * Lets a parent set an allowance amount, period and currency, either during signup or later as a
 * change. OnViewModelSet reports the page to Segment under a signup or change name. OnCreateView
 * binds the amount field, both spinners, the button and a progress bar to the view model and
 * listens for its allowance results. A failed result shows an error alert, and a successful one
 * hides the keyboard and clears IsDirty, which any property change sets again. Resuming after a
 * pause sends the user home, and a one-time coach mark overlay can hold back the keyboard.
 */
using System;
using Android.OS;
using Android.Systems;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Converters;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Droid.Views.Attributes;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.Converters;
using Talsalor.Droid.Helpers;
using Talsalor.Droid.MvvmCross;
using Talsalor.Droid.Views;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Services;
using Talsalor.ViewModels;
using Java.Util;
using Android.Content;
using Android.Views.InputMethods;
using Segment;
using Segment.Model;
using Talsalor.Droid.Components;

namespace Talsalor.Droid.Views
{
	[MenuItem(MenuItem.ChangeAccount)]
	public class UpdateAllowanceView : MvvmFragment<UpdateAllowanceViewModel>, IHasCoachMarks
	{
		EditText amount;
		/// <summary>
		/// Set by OnPause and read by OnResume to tell a return to the page apart from its first
		/// display.
		/// </summary>
		bool hasLeft;

		protected ILoggerService logger;
		private const string noParentId = "No Parent ID Yet";
		private const string signupAllowance = "SignUp_Allowance";
		private const string changeAllowance = "Change_Allowance";
		AuthenticateDialog dialog;
		/// <summary>
		/// Set only when CoachLayout builds the overlay; it stops OnResume from opening the
		/// keyboard underneath it.
		/// </summary>
		bool showCoachMark;

		public UpdateAllowanceView(ILoggerService logger) : base(Resource.Layout.allowancepage)
		{
			this.logger = logger;
		}

		public override void OnViewModelSet() {
			base.OnViewModelSet();

			// No parent id exists yet during signup, so the fixed placeholder id is sent instead.
			if (ViewModel.IsSignup)
			{
				Segment.Analytics.Client.Page(noParentId, signupAllowance, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
				Segment.Analytics.Client.Screen(noParentId, signupAllowance, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
			}
			else
			{
				Segment.Analytics.Client.Page(Talsalor.ViewModels.AccountInfo.Parent.Id.ToString(), changeAllowance, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
				Segment.Analytics.Client.Screen(Talsalor.ViewModels.AccountInfo.Parent.Id.ToString(), changeAllowance, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = base.OnCreateView(inflater, container, savedInstanceState);
			this.amount = view.FindViewById<EditText>(Resource.Id.textField1);
			var periods = view.FindViewById<MvxSpinner>(Resource.Id.periodSpinner);
			var currencies = view.FindViewById<MvxSpinner>(Resource.Id.currencySpinner);
			var setAllowanceButton = view.FindViewById<Button> (Resource.Id.signingupbutton);
			var progressBar = view.FindViewById<ProgressBar> (Resource.Id.setAllowanceProgress);

			if (ViewModel.IsSignup)
			{
				// Only signup sets a default currency here: the device locale's ISO 4217 code,
				// such as USD for a United States locale.
				ViewModel.Currency = Java.Util.Currency.GetInstance(Locale.Default).CurrencyCode;
			}
			else
			{
				setAllowanceButton.Text = "Save";
			}

			ViewModel.AllowanceEvent += (s, e) =>
			{
				// Both branches report the limit; the second argument is true on failure and false
				// on success.
				if (!e.Success)
				{
					Talsalor.Droid.AnalyticsUtils.Analytics.ModifyAccount(e.Limit, true);
					var title = Resources.GetString(Resource.String.Oops);
					this.Alert(AlertType.Error, title, e.Message);
				}
				else
				{
					Talsalor.Droid.AnalyticsUtils.Analytics.ModifyAccount(e.Limit, false);
					var inputMethodManager = Activity.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
					inputMethodManager.HideSoftInputFromWindow(amount.WindowToken, HideSoftInputFlags.NotAlways);
					IsDirty = false;
				}
			};

			ViewModel.PropertyChanged += (s, e) => {
				// Every property change counts, not only user edits, so IsDirty stays true until a
				// successful result or a resume after leaving clears it.
				IsDirty = true;
			};

			amount.SetSelectAllOnFocus(true);
			Bindings.Bind(periods).For(x => x.ItemsSource).To( (UpdateAllowanceViewModel vm) => vm.Periods);
			Bindings.Bind(periods).For(x => x.SelectedItem).To((UpdateAllowanceViewModel vm) => vm.Period);

			Bindings.Bind(currencies).For(x => x.ItemsSource).To( (UpdateAllowanceViewModel vm) => vm.Currencies);
			Bindings.Bind(currencies).For(x => x.SelectedItem).To((UpdateAllowanceViewModel vm) => vm.Currency);

			// The converter translates between the view model's amount and the field's text.
			Bindings.Bind(amount).For (x => x.Text).To ((UpdateAllowanceViewModel vm) => vm.Amount).WithConversion(new IntToStringConverter(), null);
			Bindings.Bind(setAllowanceButton).To((UpdateAllowanceViewModel vm) => vm.SetAllowanceCommand);
			Bindings.Bind(progressBar).For(x => x.Visibility).To((UpdateAllowanceViewModel vm) => vm.InFlight);
			try
			{
				// A failure while applying bindings is logged rather than thrown, so the view is
				// still returned.
				Bindings.Apply();
			}
			catch (Exception e)
			{
				logger.Error(e.Message, e);
			}
			view.Background = new Android.Graphics.Drawables.ColorDrawable(Android.Graphics.Color.White);
			return view;
		}

		public override void OnPause()
		{
			base.OnPause ();
			// The keyboard is hidden before leaving, and hasLeft marks any later resume as a
			// return.
			this.HideSoftKeyboard(amount);
			this.hasLeft = true;
		}

		public override void OnResume()
		{
			base.OnResume ();
			if (this.hasLeft)
			{
				// Coming back after a pause clears IsDirty and leaves the page for home.
				IsDirty = false;
				ViewModel.GoToHome();
			}

			// The keyboard opens only when the host can show it and no coach mark overlay was
			// built.
			if (this.Activity is IFragmentHost && !showCoachMark)
				((IFragmentHost)this.Activity).ShowKeyboard(this.amount, KeyboardAdjustment.Pan);
		}

		public override bool AddToBackStack
		{
			get
			{
				return false;
			}
		}

		string IHasCoachMarks.CoachName
		{
			get {return "UpdateAllowance"; }
		}

		global::Android.Views.View IHasCoachMarks.CoachLayout(global::Android.Views.LayoutInflater inflater)
		{
			// The overlay is built only while the coach mark is unseen; null means no overlay.
			if (!ViewModel.HasSeenCoachMark("cm_Allowance"))
			{
				var layout = inflater.Inflate (Resource.Layout.coachmarks_allowance, null);
				showCoachMark = true;
				var seethrough = layout.FindViewById<Opaque>(Resource.Id.CMSeethrough);
				var hamburgerX = layout.FindViewById<ImageButton>(Resource.Id.button_action_back);

				(layout as LinearPassthrough).Touched += (s, e) => {
					if(e.View.Equals(seethrough) || e.View.Equals(hamburgerX)) {
						layout.Visibility = ViewStates.Gone;
						// Lets the dismissing touch reach the views below.
						e.Handled = false;
						ViewModel.HasSeenCoachMark("cm_Allowance");
						((IFragmentHost)this.Activity).ShowKeyboard(this.amount, KeyboardAdjustment.Pan);
						ViewModel.CoachMarkShown("cm_Allowance");
					}
					else
						e.Handled = true;
				};

				return layout;
			}

			return null;
		}
	}
}
