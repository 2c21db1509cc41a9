/*
 * Sign-up screen. OnCreate logs a page and screen view, inflates the sign-up layout, and binds the
 * full name, email and password fields to the view model along with the sign-up button and
 * progress spinner. Each float-label wrapper gets a validation predicate over the view model's
 * flags. A PropertyChanged handler sets error hints as those flags change and clears the email
 * error once the address is acceptable. SignUpEvent shows a success alert, whose callback records
 * analytics, sets up the user and moves to the next walkthrough, or an error alert on failure.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Talsalor.ViewModels;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Talsalor.Events;
using Talsalor.Services;
using Android.Views;
using Acr.Settings;
using Autofac;
using Talsalor.Droid.Controls;
using Segment;
using Segment.Model;
using Talsalor.Droid.Helpers;
using Android.Graphics.Drawables;
using Talsalor.Droid.Components;

namespace Talsalor.Droid.Views
{
    /// <summary>
    /// NoHistory is false here, unlike sign-in, so this screen stays in the back stack after the
    /// user navigates on.
    /// </summary>
    [Activity(Label = "Sign Up", ParentActivity = typeof(FirstView), NoHistory = false, Icon = "@drawable/ic_launcher", WindowSoftInputMode=SoftInput.AdjustPan|SoftInput.StateVisible, ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden|Android.Content.PM.ConfigChanges.Orientation|Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Theme="@style/AppTheme.AccountHome")]				
    public class SignUpView : MvvmActivity<SignUpViewModel>
    {
        const string noParentId = "No Parent ID Yet";
        const string signupContact = "SignUp_Contact";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);                      
            Analytics.Client.Page(noParentId, signupContact, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));
            Analytics.Client.Screen(noParentId, signupContact, new Segment.Model.Properties(), new Options().SetContext(TrackingContext.Instance));

            SetContentView(Resource.Layout.SignUp);

            //Hook up the Email and Password Textboxes 
            var fullnameFloatingError = FindViewById<FloatLabelLayout>(Resource.Id.fullname_error);
            // An empty field always passes, so no error shows before the user types. For example,
            // text "" gives true whatever FullnameValid is, while "A" depends on FullnameValid.
            fullnameFloatingError.Validation+= text => text.Length <=0 || ViewModel.FullnameValid;

            var emailFloatingError = FindViewById<FloatLabelLayout>(Resource.Id.email_floating_error);            
            // A non-empty email passes only when it is well formed and not already registered, so
            // EmailExists alone makes the field fail.
            emailFloatingError.Validation+= text => text.Length <=0 || ( ViewModel.EmailValid && ! ViewModel.EmailExists);

            var passwordFloatingError = FindViewById<FloatLabelLayout>(Resource.Id.password_floating_error);
            passwordFloatingError.setHint(Resources.GetString(Resource.String.Password),false);
            passwordFloatingError.Validation+= text => text.Length <=0 || ViewModel.PasswordValid;

            var passwordEditText = FindViewById<EditText>(Resource.Id.passwordText);
            var fullnameEditText = FindViewById<EditText>(Resource.Id.fullnameText);
            var emailEditText = FindViewById<EditText>(Resource.Id.emailText);
            var signupButton = FindViewById<Button>(Resource.Id.signupButton);

            var progressSpinner = FindViewById<ProgressBar>(Resource.Id.sign_up_progress);

            var termsLabel = FindViewById<TextView>(Resource.Id.terms_label);
            
            // Sets the full name field to person-name input with each word capitalised.
            fullnameEditText.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPersonName | Android.Text.InputTypes.TextFlagCapWords;

            this.Bindings.Bind(passwordEditText)
                .For(x => x.Text)
                .To <SignUpViewModel>(x => x.Password);

            this.Bindings.Bind(fullnameEditText)
                .For(x => x.Text)
                .To<SignUpViewModel>(x => x.Fullname);


            this.Bindings.Bind(emailEditText)                
                .For(x => x.Text)
                .To<SignUpViewModel>(x => x.Email);           
            
            this.Bindings.Bind(signupButton)
                .To<SignUpViewModel>(x => x.SignUpCommand);
                  
            this.Bindings.Bind(progressSpinner)
                .For(x => x.Visibility)
                .To <SignUpViewModel>(x => x.InFlight);
            
            this.Bindings.Apply();

            
            // The terms label is a plain TextView, so its click runs the command directly rather
            // than through a binding.
            termsLabel.Click += delegate
            {     
                ViewModel.ShowTermsCommand.Execute(null);               
            };

            var defaultBackground = Resources.GetDrawable(Resource.Drawable.textedit_activated_holo_light);
                                            
            // Messages are read once here and captured by the handler below, so property changes
            // do not look up resources again.
            var fullNameErrmsg = Resources.GetString(Resource.String.FullnameValid);
            var emailErrmsg = Resources.GetString(Resource.String.EmailValid);
            var passwordErrmsg = Resources.GetString(Resource.String.PasswordValid);
            var accountExistsErrmsg = Resources.GetString(Resource.String.AccountExists);            
            var serverErrorMsg = Resources.GetString(Resource.String.server_error);

            // Each case sets an error hint only when its flag is bad. The only error cleared in
            // this handler is the email one, after the switch.
            ViewModel.PropertyChanged += (s, e) => 
            {                
                switch(e.PropertyName)
                {      
                    case "Fullname": 

                    if ( ! ViewModel.FullnameValid ) 
                        fullnameFloatingError.setHint (fullNameErrmsg,false); 
                    
                    break;
                    case "Email": 

                    if ( ! ViewModel.EmailValid ) 
                        emailFloatingError.setHint (emailErrmsg,false); 
                    
                    break;
                    case "Password" : 
                    
                    if ( ! ViewModel.PasswordValid ) 
                        passwordFloatingError.setHint (passwordErrmsg,false); 
                    
                    break;
                    case "EmailExists":
                    
                    // When the account already exists, the email hint is replaced with the
                    // account-exists message.
                    if ( ViewModel.EmailExists) emailFloatingError.setHint(accountExistsErrmsg,true); 
                    
                    break;

                    case "ServerError":
                    // A server error reuses the email field to show its message.
                    if ( ViewModel.ServerError)
                    {
                        emailFloatingError.setHint(serverErrorMsg, true);
                    }
                    break;

                }

                // Runs after every property change, whatever its name. For example, when Email
                // changes to a valid, unregistered address and there is no server error, any
                // earlier email error is cleared. While ServerError is true, the server message
                // stays.
                if ( ! ViewModel.EmailExists && ViewModel.EmailValid && !ViewModel.ServerError)
                    emailFloatingError.ClearError();

            };

            ViewModel.SignUpEvent += (s, e) =>
                {
                if ( e.Successful)
                {
                    // The callback given to Alert logs the sign-up with both the sign-up and
                    // account info, then sets up the user as a non-local account. Only after that
                    // does it move to the second walkthrough.
                    this.Alert("Sign up Successful", "You have successfully registered", x =>
                        {
                                Talsalor.Droid.AnalyticsUtils.Analytics.SignUp(ViewModel.GetAccountSignUpInfo(), ViewModel.GetAccountInfo());

                                SetupAppboyUser(ViewModel.Email, localAccount: false);

                                ViewModel.GotoTo2ndWalkthrough();

                        },false);
                }
                else
                {                    
                    //analytics here too
                    Talsalor.Droid.AnalyticsUtils.Analytics.SignUp(ViewModel.GetAccountSignUpInfo(),null,error: true);
                    // The failure alert shows the event's message and passes no callback, so the
                    // user stays on the form.
                    this.Alert(AlertType.Error, "Error", e.Message, null, false);
                }
                                                
            };  
                      
        }
        
        

        protected override void OnViewModelSet()
        {
            base.OnViewModelSet();  
        }
        
        public override void OnBackPressed()
        {
            // Back finishes this screen as usual, unlike the landing page, which ignores Back.
            base.OnBackPressed();
        }

        
    }
}
