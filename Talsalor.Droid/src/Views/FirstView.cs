/*
 * Landing screen, locked to portrait, that offers sign-in and sign-up. Once the view model is
 * attached, it inflates the layout and binds the two buttons to the view model's commands.
 * OnCreate swaps the action bar's title area for a custom layout. Back is ignored here, so the
 * Back key cannot dismiss this screen.
 */
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Talsalor.ViewModels;
using Android.Support.V4.Widget;

using Acr.Settings;
using Talsalor.Services;
using Talsalor.Events;
using Android.Graphics.Drawables;
using Android.Graphics;
using Segment;
using Segment.Model;
using Talsalor.Droid.Helpers;

using Talsalor.Droid.Controls;

using Cirrious.MvvmCross.Droid.Views;

namespace Talsalor.Droid.Views
{
	[Activity (Label = "Landing Page", Icon = "@drawable/ic_launcher",ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	[PresentationHint(ClearTop = true)]
	public class FirstView : MvvmActivity<FirstViewModel>
    {		
		
		/// <summary>
		/// Not calling base leaves the Back key with no effect on this screen.
		/// </summary>
		public override void OnBackPressed ()
		{	
		}

		protected override void OnViewModelSet ()
		{
			// Layout and bindings are set up here rather than in OnCreate, so the view model
			// exists before the buttons are bound to its commands.
			base.OnViewModelSet ();	
			// Set our view from the "main" layout resource
			SetContentView (Resource.Layout.FirstView);
			
			var signInButton = FindViewById<Button> (Resource.Id.signInButton);
			var signUpButton = FindViewById<Button> (Resource.Id.signupButton);
			

			this.Bindings.Bind (signInButton).To <FirstViewModel>(x => x.SignInCommand);
			this.Bindings.Bind (signUpButton).To <FirstViewModel> (x => x.SignUpCommand);
			
			this.Bindings.Apply ();

		}

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            
            // ActionBar is null when the theme has no action bar, and then all customisation is
            // skipped. Otherwise the custom layout replaces the standard title, and the home
            // button and logo are hidden.
            if (this.ActionBar != null)
            {
                ActionBar.SetCustomView(Resource.Layout.CreateAccountInflator);
                ActionBar.SetDisplayShowCustomEnabled(true);
                ActionBar.SetDisplayShowHomeEnabled(false);
                ActionBar.SetHomeButtonEnabled(false);
                ActionBar.SetDisplayUseLogoEnabled(false);
            }                                   
        }
		
	}		
}
