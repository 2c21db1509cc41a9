/*
 * Runs the allowance screen in one of two modes, chosen by the view model's IsSignup flag: setting
 * an allowance during sign-up, or changing one for an existing account. The flag decides where
 * back and up navigation go, which analytics page name and user id are sent, and whether the
 * currency defaults to the device locale. OnViewModelSet inflates the layout and shows an alert
 * when the view model's AllowanceEvent reports failure. It then binds the amount field, spinners,
 * button and progress bar to the view model and applies the bindings.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Content;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Talsalor.ViewModels;
using Talsalor.Droid.Helpers;
using Segment;
using Android.Content.PM;

namespace Talsalor.Droid.Views
{
    [Activity(Label = "Set Allowance", Icon = "@drawable/ic_launcher", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden, ScreenOrientation = ScreenOrientation.Portrait)]
    public class AllowanceView : MvvmActivity<AllowanceViewModel>
    {
        /// <summary>
        /// Sent as the analytics user id during sign-up, when no parent account id is read.
        /// </summary>
        const string noParentId = "No Parent ID Yet";
        const string signUpAllowance = "SignUp_Allowance";
        const string changeAllowance = "Change_Allowance";

        /// <summary>
        /// Goes to the same activity as ParentActivityIntent, so back and up lead to the same
        /// screen.
        /// </summary>
        public override void OnBackPressed()
        {
            if (ViewModel.IsSignup)
            {
                this.NavigateUpTo(new Intent(this, typeof(FirstView)));
            }
            else
            {
                this.NavigateUpTo(new Intent(this, typeof(AccountHomeView)));
            }
        }

        public override Intent ParentActivityIntent
        {
            get
            {
                if (ViewModel.IsSignup)
                {
                    return new Intent(this, typeof(FirstView));
                }
                else
                {
                   return new Intent(this, typeof(AccountHomeView));
                }
            }
        }

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();
            if (ViewModel.IsSignup)
            {
                Analytics.Client.Page(noParentId, signUpAllowance, new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
                Analytics.Client.Screen(noParentId, signUpAllowance, new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
            }
            else
            {
                // Outside sign-up the parent's id identifies the user, so AccountInfo.Parent must
                // be set by now.
                Analytics.Client.Page(AccountInfo.Parent.Id.ToString(), changeAllowance, new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
                Analytics.Client.Screen(AccountInfo.Parent.Id.ToString(), changeAllowance, new Segment.Model.Properties(), new Segment.Model.Options().SetContext(TrackingContext.Instance));
            }

            // Must come before the FindViewById calls below, which look up views in this layout.
            SetContentView(Resource.Layout.allowance);

            // The up arrow leads to ParentActivityIntent.
            this.ActionBar.SetDisplayHomeAsUpEnabled (true);

            //Amount of money to give user
            var amountText = FindViewById<EditText>(Resource.Id.setAllowanceAmount);

            var periodSpinner = FindViewById<MvxSpinner>(Resource.Id.allowanceRepeat);
            var currencySpinner = FindViewById<MvxSpinner>(Resource.Id.allowanceCurrency);
            var button = FindViewById<Button>(Resource.Id.getAllowanceBtn);
            var progressBar = FindViewById<ProgressBar> (Resource.Id.progressAllowance);

            if (ViewModel.IsSignup)
        {
				// A new account starts with the currency of the device's default locale.
				ViewModel.Currency = Java.Util.Currency.GetInstance(Java.Util.Locale.Default).CurrencyCode;
        }
        else
        {
            button.Text = "Save";
        }

            // A failure shows an error alert whose title comes from string resources and whose
            // body is the event's message; success is not handled here.
            ViewModel.AllowanceEvent += (s, e) =>
        {
                if (!e.Success)
                {
					var errorMessage = this.Resources.GetString(Resource.String.allowanceTitleFail);
                    this.Alert(AlertType.Error, errorMessage, e.Message);
                }
            };

            // Focusing the amount selects it, so typing replaces the old value.
            amountText.SetSelectAllOnFocus(true);

			this.Bindings.Bind<MvxSpinner>(periodSpinner).For(x => x.ItemsSource).To(vm => vm.Periods);
            this.Bindings.Bind<MvxSpinner>(periodSpinner).For (x => x.SelectedItem).To (vm => vm.Period);
            this.Bindings.Bind<MvxSpinner>(currencySpinner).For(x => x.ItemsSource).To(vm => vm.Currencies);
            this.Bindings.Bind<MvxSpinner>(currencySpinner).For (x => x.SelectedItem).To (vm => vm.Currency);
            // The integer Amount passes through a converter to and from the field's text.
            this.Bindings.Bind<EditText>(amountText).For(x => x.Text).To(vm => vm.Amount).WithConversion(new Converters.IntToStringConverter(), null);
            this.Bindings.Bind (button).To (vm => vm.SetAllowanceCommand);
            this.Bindings.Bind<ProgressBar> (progressBar).For (x => x.Visibility).To (x => x.InFlight);

            // None of the bindings above take effect until Apply runs.
            this.Bindings.Apply();
    }
}
}
