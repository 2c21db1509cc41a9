/*
 * Collects a problem description and, on submit, sends it through the Zendesk service with a fixed
 * subject, the parent's name and e-mail from AccountInfo, and the platform's system details. The
 * view binds to Description and SubmitCommand. The command's CanExecute reads InFlight, so both
 * setters raise SubmitCommand again to make the view re-check it. Each sent ticket is reported
 * twice: first TicketLogging, with the service's reply or the error text, then TicketSubmitted,
 * with the outcome and reason.
 */
using System;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// Sends a support ticket with the parent's name and e-mail and the device's platform details.
	/// </summary>
	public class TroubleTicketViewModel : TalsalorViewModel<TroubleTicketViewModel>
	{
		private const string subject = "Parent app support request";

		private string _description;
		private bool _inFlight;
		private MvxCommand _submitCommand;
		private readonly IPlatformService platform;

		public event EventHandler<TicketSubmitEventArgs> TicketSubmitted;
		public event EventHandler<TicketLoggingEventArgs> TicketLogging;

		public TroubleTicketViewModel(IPlatformService platform)
		{
			this.platform = platform;
		}

		public string Description
		{
			get { return _description; }
			set
			{
				_description = value;
				RaisePropertyChanged(() => Description);
				RaisePropertyChanged(() => SubmitCommand);
			}
		}

		public bool InFlight
		{
			get { return _inFlight; }
			set
			{
				_inFlight = value;
				RaisePropertyChanged(() => InFlight);
				RaisePropertyChanged(() => SubmitCommand);
			}
		}

		public IMvxCommand SubmitCommand
		{
			get
			{
				// The command is created once, on first read. CanExecute is false while a
				// submission is in flight, so a second tap cannot start a parallel request.
				return _submitCommand ??
				       (_submitCommand = new MvxCommand(Submit, () => !InFlight));
			}
		}

		public void GotoHome()
		{
			ShowViewModel<AccountInfoViewModel>();
		}

		private async void Submit()
		{
			// An empty description sends nothing; it is only re-raised for the view.
			if (string.IsNullOrWhiteSpace(Description))
			{
				RaisePropertyChanged(() => Description);
				return;
			}

			InFlight = true;
			string reason = null;
			try
			{
				var info = platform.SystemInfo;
				var result = await new ZendeskServices.Zendesk().CreateZendeskTicket(subject, Description, AccountInfo.Parent.Name, AccountInfo.Parent.Email, info.Platform, info.PlatformVersion, info.AppVersion);
				// Only Item2 of the returned tuple is passed on to TicketLogging listeners.
				PerformTicketLoggingEvent(result.Item2);
			}
			catch (Exception ex)
			{
				reason = ex.Message;
				PerformTicketLoggingEvent(reason);
			}
			InFlight = false;
			// Success depends only on whether an exception was caught, so a null reason means the
			// call returned. A null AccountInfo.Parent also lands in the catch, because its
			// NullReferenceException is thrown inside the try.
			PerformTicketSubmitEvent(reason == null, reason);
		}

		private void PerformTicketSubmitEvent(bool success, string reason)
		{
			var handler = TicketSubmitted;
			if (handler != null)
				handler(this, new TicketSubmitEventArgs(success, reason));
		}

		private void PerformTicketLoggingEvent(string item)
		{
			var handler = TicketLogging;
			if (handler != null)
				handler(this, new TicketLoggingEventArgs(item));
		}
	}
}
