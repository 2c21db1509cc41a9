/*
 * Full-screen terms-of-service screen. OnCreate removes the title and sets fullscreen before the
 * base call. Once the view model is set, the layout is inflated, the accept button is wired to
 * AcceptCommand, and the web view is filled with the view model's TOS HTML. The activity finishes
 * itself whenever it is stopped, so it never resumes after being left.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Cirrious.MvvmCross.Binding.Droid.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Android.Graphics;
using Android.Support.V4.View;
using Talsalor.ViewModels;

using Cirrious.MvvmCross.Droid.Fragging;
using static Android.Views.ViewTreeObserver;
using Android.Webkit;

namespace Talsalor.Droid.Views
{
	[Activity (Label="Terms of Service", NoHistory=true,
		ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]				
	public class TermsOfServiceView : MvvmFragmentActivity<TermsOfServiceViewModel>	
	{
		ViewPager viewPager;
		Color? previousColor = null;

        
                  

		protected override void OnCreate (Bundle bundle)
		{
			// Window features must be requested before any content is added. The content view is
			// set in OnViewModelSet, which follows base.OnCreate, so these lines come first.
			RequestWindowFeature (WindowFeatures.NoTitle);
			this.Window.SetFlags (WindowManagerFlags.Fullscreen,WindowManagerFlags.Fullscreen);
            
			base.OnCreate (bundle);

		}       

		protected override void OnViewModelSet ()
		{
			base.OnViewModelSet ();
			SetContentView (Resource.Layout.TermsView);
            
            viewPager = FindViewById<ViewPager>(Resource.Id.termspager);
            
            var tosButton = FindViewById<Button>(Resource.Id.accept_button);
            
            tosButton.Click += (s, e) => 
            {
                ViewModel.AcceptCommand.Execute(null);
            };
            
            var webView = FindViewById<TalsalorWebView>(Resource.Id.termsWebView);


            // The HTML string is loaded directly as UTF-8 text/html with no base URL.
            webView.LoadData(ViewModel.TOS, "text/html","utf-8");            
		}

        class TermsWebViewClient : WebViewClient
        {
            
            TermsOfServiceView parent;


            public TermsWebViewClient(TermsOfServiceView termsOfServiceView)
            {
                parent = termsOfServiceView;
                
            }

            public override void OnPageFinished(WebView view, string url)
            {
                base.OnPageFinished(view, url);
                view.SetBackgroundColor(parent.Resources.GetColor (Resource.Color.transparent));                
            }
        }



        protected override void OnResume ()
		{
            base.OnResume();         
		}

		protected override void OnStop ()
		{
			base.OnStop();          
			// Finishing on stop, together with NoHistory, means that going Home or opening another
			// screen discards the terms screen.
			this.Finish ();
		}

	}
}
