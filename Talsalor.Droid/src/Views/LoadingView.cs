/*
 * Loading screen whose spinner tracks the view model's InFlight state. After a successful
 * authentication it registers the messaging user with the account email. The layout and bindings
 * are set in OnViewModelSet, not OnCreate, so they exist only once a view model is attached.
 */
using Android.App;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.ViewModels;
using Talsalor.Events;
using Talsalor.Droid.Helpers;
using Android.Widget;
using Talsalor.Droid.Controls;

namespace Talsalor.Droid.Views
{
    [Activity]
    [PresentationHint (ClearTop=true)]
    public class LoadingView : MvvmActivity<LoadingViewModel>
    {
        protected override void OnCreate (Android.OS.Bundle bundle)
        {
            base.OnCreate (bundle);
        }

        protected override void OnViewModelSet ()
        {
            base.OnViewModelSet ();
            SetContentView(Resource.Layout.LoadingView);
            
        
			var inFlight = FindViewById<ProgressBar>(Resource.Id.waitingIndicator);

            // Bindings.Apply below activates this binding; it must come after the Bind call.
            Bindings.Bind(inFlight).For(x => x.Visibility).To((LoadingViewModel x) => x.InFlight);

            Bindings.Apply ();

            ViewModel.AuthenticateEvent += ViewModel_AuthenticateEvent;
        }

        void ViewModel_AuthenticateEvent (object sender, SdkEventArgs e)
        {
			// Failed authentication is ignored here; nothing is shown.
			if (e.Successful)
			{
                    SetupAppboyUser(AccountInfo.Email, false);
			}
        }
            
        protected override void OnResume ()
        {
            base.OnResume ();
				
        }
    }	
}
