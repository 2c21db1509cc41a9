/*
 * Portrait password-reset screen. Once the view model is set, it loads the layout, binds the
 * button to ResetPasswordCommand and checks the email field against the view model's EmailValid.
 * When the reset result arrives, it shows an alert titled for success or failure. On failure the
 * alert shows the event's message, and on success a fixed "check your email" text. Any button on
 * the alert closes the activity. Changes to Email put an error hint on the field while the address
 * is invalid.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Cirrious.CrossCore.Core;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.Droid.Controls;
using Talsalor.Droid.Helpers;
using Talsalor.Events;
using Talsalor.ViewModels;

namespace Talsalor.Droid.Views
{
    [Activity (Label = "ResetPasswordView", 			            
		Icon = "@drawable/ic_launcher", 
		ConfigurationChanges = ConfigChanges.Orientation 
		| ConfigChanges.KeyboardHidden
		| ConfigChanges.ScreenSize,
		ScreenOrientation = ScreenOrientation.Portrait,
		ParentActivity=typeof(FirstView))]  
    public class ResetPasswordView: MvvmActivity<ResetPasswordViewModel>
	{
        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();

            SetContentView(Resource.Layout.ResetPasswordView);

            var emailFloatingError = FindViewById<FloatLabelLayout>(Resource.Id.emailFloatingLabel);
            // Empty text passes, so a blank field shows no error; otherwise validity comes from
            // the view model, not the text argument.
            emailFloatingError.Validation += (string text) => { return text.Length <= 0 || this.ViewModel.EmailValid; };

            var emailText = FindViewById<EditText>(Resource.Id.emailText);

            var resetPasswordButton = FindViewById<Button>(Resource.Id.resetPasswordButton);
            Bindings.Bind(resetPasswordButton).To((ResetPasswordViewModel x) => x.ResetPasswordCommand);

            Bindings.Apply();

            ViewModel.ResetPasswordEvent += (s, e) => 
                {
                    var title = e.Successful ? Resources.GetString(Resource.String.lost_password_email_sent) : Resources.GetString(Resource.String.lost_password_email_failed);
                    // A failure shows the view model's message; success shows a fixed resource
                    // string.
                    var msg = e.Successful ? Resources.GetString(Resource.String.lost_password_check_email) : e.Message;

                    // The callback ignores which button was pressed and always finishes the
                    // activity.
                    this.Alert(title, msg, (Android.Content.DialogButtonType t) => {
                        this.Finish();
                    }, false);
                };

            // Looked up once and reused by every Email change.
            var emailErrmsg = Resources.GetString(Resource.String.loginErrorInvalidEmail);

            ViewModel.PropertyChanged += (s,e) => 
                {
                    switch (e.PropertyName)
                    {
                        // Must match the view model's property name; a valid email leaves the hint
                        // untouched here.
                        case "Email":
                            if(!ViewModel.EmailValid) emailFloatingError.setHint(emailErrmsg, false);
                            break;


                    }
                };

        }

        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);



        }
	}
}
