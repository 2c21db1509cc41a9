/*
 * Sign-in screen. OnCreate logs a page and screen view with the analytics client, inflates the
 * login layout, opens the keyboard on the email field and wires up the view model. Changes to
 * Email or Password toggle the matching field's error state, and the buttons and spinner are bound
 * to the view model. The SignInEvent handler records the result: on success it sets the coach-mark
 * choice and sets up the user, and on failure it shows an alert. Two exported methods let
 * instrumented tests set debugUser and showCoachmarks before sign-in.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Talsalor.ViewModels;
using Acr.Settings;
using Talsalor.Services;
using Talsalor.Events;
using Segment;
using Segment.Model;
using Talsalor.Droid.Helpers;
using Cirrious.MvvmCross.Droid.Views;
using Talsalor.Droid.Controls;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Net.Wifi;
using Android.Content.PM;
using Android.Graphics;
using Android.Webkit;
using Java.Interop;
using Java.Net;
using Android.Util;
using Android.Appwidget;
using Android.Support.V4.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Gms.Common;
using Talsalor.Droid.Components;

namespace Talsalor.Droid.Views
{
	/// <summary>
	/// NoHistory drops this activity from the back stack once the user leaves it. The listed
	/// configuration changes are handled without recreating the activity.
	/// </summary>
	[Activity (Label = "Sign In", ParentActivity = typeof(FirstView), NoHistory = true, Icon = "@drawable/ic_launcher",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | 
                               Android.Content.PM.ConfigChanges.Orientation | 
                               Android.Content.PM.ConfigChanges.ScreenSize,                
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        WindowSoftInputMode=SoftInput.StateVisible|SoftInput.AdjustPan)]
    public class SignInView : MvvmActivity<SignInViewModel>
	{

        const string noParentId = "No Parent ID Yet";
        const string login = "Login";
        //The debug user is used for handling end to end android tests
        bool debugUser = false;
        /// <summary>
        /// Changed only through the exported ToggleCoachmarks and read only when sign-in succeeds.
        /// </summary>
        bool showCoachmarks = false;
		protected override void OnCreate (Bundle bundle)
		{			
            base.OnCreate(bundle);            
            Analytics.Client.Page(noParentId,login,new Segment.Model.Properties(),new Options().SetContext(TrackingContext.Instance));
            Analytics.Client.Screen(noParentId,login,new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
            
			this.SetContentView (Resource.Layout.Login);

			var emailFloatingError = FindViewById<FloatLabelLayout> (Resource.Id.email_floating_error);
			var passwordFloatingError = FindViewById<FloatLabelLayout> (Resource.Id.password_floating_error);
			passwordFloatingError.setHint(Resources.GetString (Resource.String.Password),false);

			var emailText = FindViewById<EditText> (Resource.Id.emailText);
			var passwordText = FindViewById<EditText> (Resource.Id.passwordText);
			var loginButton = FindViewById<Button> (Resource.Id.loginButton);
            var resetPasswordButton = FindViewById<Button>(Resource.Id.resetPasswordButton);
            var progressSpinner = FindViewById<ProgressBar>(Resource.Id.loginProgress);            
            var imageView = FindViewById<ImageView>(Resource.Id.logo);
			                                
			ShowSoftKeyboard(emailText);

            //Setup Sign In Event Handler
            ViewModel.SignInEvent += (s,e) =>
			{
				// The handler reads emailText when the event fires, so analytics and user setup
				// use whatever the field holds when sign-in completes.
				if ( e.Successful )
				{
                    Talsalor.Droid.AnalyticsUtils.Analytics.SignIn(emailText.Text, ViewModel.GetAccountInfo());


                    // The flag is inverted: with showCoachmarks false by default,
                    // DontShowCoachMarks becomes true, and a test that called
                    // toggleCoachmarks(true) gets false.
                    ViewModel.DontShowCoachMarks = !showCoachmarks;


                    //try to send appboy the user id                   
                    SetupAppboyUser(emailText.Text,debugUser);
				}
				else
				{
                    // A failure is logged with no account info and the error flag set before the
                    // dialog shows the event's message.
                    Talsalor.Droid.AnalyticsUtils.Analytics.SignIn(emailText.Text,null,error:true);

                    new AlertDialog.Builder(this).SetTitle("Login Failed")
                                                .SetMessage(e.Message)
                                                .SetPositiveButton(Resource.String.ok, HandleError)
                                                .Show();                                                
				}

			};

			var emailFormatError = Resources.GetString (Resource.String.EmailValid);
			var passwordFormatError = Resources.GetString (Resource.String.PasswordValid);

			emailFloatingError.setHint (emailFormatError,false);
			passwordFloatingError.setHint (passwordFormatError,false);


			// Only Email and Password are handled, and other property names have no effect. A
			// field is marked in error while the view model reports it invalid.
			ViewModel.PropertyChanged+= (s, e) =>            
			{
				switch (e.PropertyName)
				{
				case "Email":
					emailFloatingError.SetErrorStatus (!ViewModel.EmailValid);
					break;
				case "Password":
					passwordFloatingError.SetErrorStatus(!ViewModel.PasswordValid);
					break;
				}
			};
            
            this.Bindings.Bind(resetPasswordButton).To<SignInViewModel>(x => x.ResetPasswordCommand);

            this.Bindings.Bind(loginButton).To <SignInViewModel>(x => x.SignInCommand);
            // The spinner's Visibility follows InFlight, so the indicator tracks the sign-in
            // request.
            this.Bindings.Bind(progressSpinner).For(x => x.Visibility).To<SignInViewModel>(x => x.InFlight);
            
            this.Bindings.Apply ();
        }

        

       

        void HandleError (object sender, DialogClickEventArgs e)
		{
			
			
		}

        //The exports are used for handling end to end android tests
        [Export("setDebugUser")]
        public void SetDebugUser(bool debug)
        {
            // Export exposes this method to Java as setDebugUser so a test harness can call it.
            // The flag is passed to user setup after a successful sign-in.
            debugUser = debug;
        }

        [Export("toggleCoachmarks")]
        public void ToggleCoachmarks(bool toggle)
        {
            // Exported as toggleCoachmarks for tests. It only matters if called before sign-in
            // succeeds, because the value is read inside the SignInEvent handler.
            showCoachmarks = toggle;
        }
    }
}
