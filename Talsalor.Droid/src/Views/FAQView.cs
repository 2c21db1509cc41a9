using System;

using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Android.Util;
using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using Talsalor.Droid.Components;

namespace Talsalor.Droid.Views
{
    [Helpers.MenuItem(Talsalor.ViewModels.MenuItem.Support)]
    public class FAQView : MvvmFragment<FAQViewModel>, IHandleBack, IHasCoachMarks
    {
        public FAQView() : base(Resource.Layout.faq)
        {
            // -1 means no FAQ category is selected; the page reads and writes this through
            // JSCallbackInterface.
            SelectedCategoryId = -1;//nothing is selected at startup
        }

        private WebView webView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            webView = view.FindViewById<WebView>(Resource.Id.faqWebView);
            webView.SetWebViewClient(new LocalWebViewClient());

            var retrybutton = view.FindViewById<Button>(Resource.Id.faqWebRetry);
            retrybutton.Visibility = ViewStates.Gone;
            retrybutton.Click += (s, e) =>
            {
                webView.Reload();
            };


            //Debug Webpages
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Kitkat)
            {
                WebView.SetWebContentsDebuggingEnabled(true);
            }


            webView.Settings.JavaScriptEnabled = true;
            // Exposed to page script as "callback"; only methods marked JavascriptInterface are
            // reachable.
            webView.AddJavascriptInterface(new JSCallbackInterface(this), "callback");
            LoadRoot();

            if (!ViewModel.HasSeenCoachMark("cm_Faq"))
            {
                LinearLayout broughtBy = view.FindViewById<LinearLayout>(Resource.Id.broughtby);
                // Runs on every global layout, resizing the coach mark's top area to end at the
                // bottom of the "brought by" section. New layout params request another layout, so
                // they are set only when the height changes.
                view.ViewTreeObserver.GlobalLayout += (s, e) =>
                {
                    var location = new int[2];
                    broughtBy.GetLocationInWindow(location);

					// The window y-position includes the status bar, so its height is subtracted
					// to match the coach layout's coordinates.
					var height = location[1] + broughtBy.Height - StatusBarHeight;
					if (coach_top.LayoutParameters.Height == height)
						return;
                    coach_top.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(
						new Android.Views.ViewGroup.LayoutParams(coach_top.Width, height));
                };
            }

            return view;
        }

        void LoadRoot()
        {
			// Lets the local FAQ pages load other files bundled in assets.
			webView.Settings.AllowUniversalAccessFromFileURLs = true;
			webView.LoadUrl("file:///android_asset/FAQ/index.html");
        }
				
		LinearLayout coach_top;

        #region IHandleBack implementation
        public bool HandleBack()
        {
            if (webView != null)
            {
                // On the FAQ index the back press is left to the host; on any other page it
                // returns to the index and is consumed.
                if (webView.Url.EndsWith("index.html", StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
                else
                {
                    LoadRoot();
                    return true;
                }
            }
            return false;
        }
        #endregion

        #region IHasCoachMarks impolementation

        View IHasCoachMarks.CoachLayout(LayoutInflater layoutInflater)
        {
            if (!ViewModel.HasSeenCoachMark("cm_Faq"))
            {
				var view = layoutInflater.Inflate(Resource.Layout.faq_coach, null) as LinearPassthrough;
				coach_top = view.FindViewById<LinearLayout>(Resource.Id.coach_top);
				var dismiss = view.FindViewById<ImageButton>(Resource.Id.dismiss);
                view.CapturePassthrough = true;

                // The dismiss button, or a touch on no view, hides the overlay and records it as
                // seen; a touch with no view passes through, while any other view consumes it.
                view.Touched += (s, e) =>
                {
                    //Check the view we are touching.
                    if (e.View != null && e.View.Equals(dismiss))
                    {
                        view.Visibility = ViewStates.Gone;
                        ViewModel.CoachMarkShown("cm_Faq");
                    }
                    if (e.View == null)
                    {
                        view.Visibility = ViewStates.Gone;
                        e.Handled = false;
                        ViewModel.CoachMarkShown("cm_Faq");
                    }
                    else
                    {
                        e.Handled = true;
                    }
                };

                return view;
            }
            else return null;

        }

        string IHasCoachMarks.CoachName
        {
            get
            {
                return "FAQ";
            }
        }

        #endregion

        internal void SelectFirstFAQ()
        {
            webView.LoadUrl("javascript:testSelection()");
        }

        public int SelectedCategoryId { get; set; }
    }

    public class LocalWebViewClient : WebViewClient
    {
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            var uri = Android.Net.Uri.Parse(url);
            // Only file URLs under /android_asset/ without ".." stay in the WebView; anything else
            // is handed to an external app.
            if (uri != null
                && "file".Equals(uri.Scheme, StringComparison.OrdinalIgnoreCase)
                && uri.Path != null
                && uri.Path.StartsWith("/android_asset/", StringComparison.Ordinal)
                && !uri.Path.Contains(".."))
            {
                view.LoadUrl(url);
                return true;//i.e open within your app inside Webview
            }

            if (uri != null)
            {
                try
                {
                    var intent = new Android.Content.Intent(Android.Content.Intent.ActionView, uri);
                    // NewTask is needed because the WebView context may not be an activity.
                    intent.AddFlags(Android.Content.ActivityFlags.NewTask);
                    view.Context.StartActivity(intent);
                }
                catch (Android.Content.ActivityNotFoundException)
                {
                }
            }
            // Always returns true, so the WebView never navigates to the URL by itself.
            return true;
        }

    }

	class CallbackHandler : Java.Lang.Object, IValueCallback
	{
		FAQView fAQView;

		public CallbackHandler(FAQView fAQView)
		{
			this.fAQView = fAQView;
		}

		public void OnReceiveValue (Java.Lang.Object value)
		{
			
		}
	}

}
