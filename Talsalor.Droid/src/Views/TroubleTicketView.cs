/*
 * Support screen fragment where the user types a description and submits a ticket through the view
 * model. The description field, submit button and progress bar are bound to the view model's
 * Description, SubmitCommand and InFlight. The view model reports the outcome through
 * TicketSubmitted. Success shows a confirmation and then returns home, while failure shows the
 * reason, opens a web page in the browser and then returns home. The screen is reported to Segment
 * as both a page view and a screen view when its view model is set.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using Talsalor.Droid.Helpers;

using Talsalor.ViewModels;
using Talsalor.Droid.Views.Fragments;
using Android.Support.V4.App;
using Segment;
using Segment.Model;
using System;
using Android.Content;
using Android.Net;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace Talsalor.Droid.Views
{
  [MenuItem (Talsalor.ViewModels.MenuItem.TroubleTicket)]
  public class TroubleTicketView : MvvmFragment<TroubleTicketViewModel> {

    public TroubleTicketView () : base (Resource.Layout.fragment_troubleticket) {}
    EditText description;

    public override void OnViewModelSet ()
    {
      base.OnViewModelSet ();

      Analytics.Client.Page(AccountInfo.Parent.Id.ToString(), "Support", new Segment.Model.Properties(), new Options().SetContext(Helpers.TrackingContext.Instance));

      Analytics.Client.Screen(AccountInfo.Parent.Id.ToString(), "Support", new Segment.Model.Properties(), new Options().SetContext(Helpers.TrackingContext.Instance));
    }

    public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      var view = base.OnCreateView (inflater, container, savedInstanceState);

      description = view.FindViewById<EditText> (Resource.Id.txtDescription);
      var submit = view.FindViewById<Button> (Resource.Id.btnSubmit);
      var progress = view.FindViewById<ProgressBar> (Resource.Id.progressBar);

      this.Bindings.Bind (description)
                  .To (x => x.Description);
      this.Bindings.Bind (submit)
                  .To (x => x.SubmitCommand);
      // For makes Visibility the binding target instead of the view's default target property.
      this.Bindings.Bind(progress)
                  .For(x => x.Visibility)
                  .To(x => x.InFlight);

      // Applied after all Bind calls, so each binding above is active once the view is returned.
      Bindings.Apply ();

      // These handlers are attached each time the view is created and removed with the view in
      // OnDestroyView, so a view that is created again has one of each.
      ViewModel.TicketSubmitted += ticketSubmitted = delegate(object sender, TicketSubmitEventArgs e) {
        if (e.Success)
        {
          // The keyboard is hidden before the success alert; either alert's callback goes home
          // whichever way it is closed.
          HideSoftKeyboard (description);
          this.Alert (Resources.GetString (Resource.String.submit_success), Resources.GetString (Resource.String.submit_success_behavior), (x) =>
          {
            ViewModel.GotoHome ();
          }, false);
        } else
        {
          this.Alert (Resources.GetString (Resource.String.submit_failed), Resources.GetString (Resource.String.submit_failed_behavior) + " : " + e.Reason, x =>
          {
            // On failure, closing the alert first opens the web page and then navigates home.
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("https://talsalor.zendesk.com"));
            Activity.StartActivity(intent);
            ViewModel.GotoHome();
          }, false);
        }
      };
      ViewModel.TicketLogging += ticketLogging = delegate(object sender, TicketLoggingEventArgs e) {
        Console.WriteLine (e.Item);
      };

      return view;
    }

    /// <summary>
    /// Kept in fields so OnDestroyView can remove the same delegate instances that OnCreateView
    /// added.
    /// </summary>
    EventHandler<TicketSubmitEventArgs> ticketSubmitted;
    EventHandler<TicketLoggingEventArgs> ticketLogging;

    public override void OnDestroyView ()
    {
      // Handlers are removed before base.OnDestroyView, so the view model stops calling into a
      // fragment whose view is gone.
      ViewModel.TicketSubmitted -= ticketSubmitted;
      ViewModel.TicketLogging -= ticketLogging;
      base.OnDestroyView ();
    }

    public override void OnResume ()
    {
      base.OnResume ();
      // Focuses the description and opens the keyboard each time the fragment resumes;
      // OnCreateView has already assigned description by then.
      ShowSoftKeyboard (description);
    }
  }
}
