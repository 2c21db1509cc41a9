/*
 * Drives the password reset screen. The command checks the entered email, asks the SDK service
 * whether the account exists and then requests the reset. Outcomes reach the view through
 * ResetPasswordEvent, and InFlight blocks the command while a request runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;
using Talsalor.Events;
using Plugin.Connectivity;
using Talsalor.Properties;
using Acr.Settings;

namespace Talsalor.ViewModels
{
	public class ResetPasswordViewModel : TalsalorViewModel<ResetPasswordViewModel>
	{
		private string _email;
		private MvxCommand _resetPasswordCommand;
		private bool _inFlight;
		private ISdkService sdk;
		private ISettings settings;

		public event EventHandler<SdkEventArgs> ResetPasswordEvent;

		public ResetPasswordViewModel(ISdkService sdk, ISettings settings)
		{
			this.sdk = sdk;
			this.settings = settings;
		}

		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
				RaisePropertyChanged(() => Email);
				RaisePropertyChanged(() => ResetPasswordCommand);
			}
		}

		public bool EmailValid
		{
			get { return !string.IsNullOrEmpty(Email) && Validation.IsEmail(Email); }
		}

		public bool InFlight
		{
			get { return _inFlight; }
			set
			{
				_inFlight = value;
				RaisePropertyChanged(() => InFlight);
				RaisePropertyChanged(() => ResetPasswordCommand);
			}
		}

		public IMvxCommand ResetPasswordCommand
		{
			get
			{
				// Only InFlight gates the command; the email format is checked when the command
				// runs.
				return _resetPasswordCommand ??
				       (_resetPasswordCommand = new MvxCommand(ResetPassword, () => !InFlight));
			}
		}

		private async void ResetPassword()
		{
			// An empty or invalid email skips the SDK calls and only re-raises Email, so the view
			// can show its validation.
			if (EmailValid == true)
			{
				try
				{
					InFlight = true;
					// If the email is not registered, no event is raised and the method just
					// clears InFlight.
					if (await sdk.emailExists(Email) == true)
					{
						Tuple<int, string> result = await sdk.resetPassword(Email);
						// Item1 is compared with HTTP status 200; any other value sends Item2 as
						// the failure message.
						if (result.Item1 == 200)
						{
							PerformResetPasswordEvent(true);
							// Runs after the success event has been raised, and drops the stored
							// PasswordId and UsernameId entries when they are present.
							if (settings.Contains ("PasswordId")) {
								settings.Remove ("PasswordId");
							}

							if (settings.Contains ("UsernameId")) {
								settings.Remove ("UsernameId");
							}
						}
						else
							PerformResetPasswordEvent(false, result.Item2);
					}
				}
				catch
				{
					// Every exception, from either SDK call, is reported with the same
					// invalid-email message.
					PerformResetPasswordEvent(false, Resources.ResetPasswordInvalidEmail);
				}
				// Reached on every path, because the catch handles all exceptions.
				InFlight = false;
			}
			else
				RaisePropertyChanged(() => Email);
		}

		private void PerformResetPasswordEvent(bool success, string message = null)
		{
			var handler = ResetPasswordEvent;
			if (handler != null)
			{
				handler(this, new SdkEventArgs(success, message));
			}
		}
	}
}
