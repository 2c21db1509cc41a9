/*
 * Drives the sign-in screen: email and password entry, the sign-in command, and navigation to
 * password reset. A valid email and password pair is sent to the SDK service. On success the
 * parent, child and limit ids and the email are saved to settings, the account home opens with
 * back disabled, and analytics identifies the user and records the login. Every outcome reaches
 * the view through SignInEvent, and InFlight disables both commands while a request runs.
 */
using System;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;
using Talsalor.Events;
using Plugin.Connectivity;
using Talsalor.Properties;
using System.Net.Http;
using Acr.Settings;
using Cirrious.CrossCore;
using Talsalor.Services;
using Segment;
using Segment.Model;
using Cirrious.CrossCore.Core;
using com.talsalor.model;
using Talsalor.client.http;

namespace Talsalor.ViewModels
{
	public class SignInViewModel : TalsalorViewModel<SignInViewModel>
	{
		private string _email;
		private bool _inFlight;
		private string _password;
		private MvxCommand _resetPasswordCommand;
		private IMvxCommand _signInCommand;

		private readonly ISdkService sdk;
		private readonly ISettings settings;

		private IEncryptionService encryption;

		public SignInViewModel(ISdkService sdk, ISettings settings, IEncryptionService encryption)
		{
			this.sdk = sdk;
			this.settings = settings;
			this.encryption = encryption;
		}

		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
				RaisePropertyChanged(() => Email);
				RaisePropertyChanged(() => SignInCommand);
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
				// Raises changes for both commands, because both are gated on InFlight.
				RaisePropertyChanged(() => SignInCommand);
				RaisePropertyChanged(() => ResetPasswordCommand);
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				RaisePropertyChanged(() => Password);
				RaisePropertyChanged(() => SignInCommand);
			}
		}

		public bool PasswordValid
		{
			get { return Validation.IsPassword(Password); }
		}

		public IMvxCommand ResetPasswordCommand
		{
			get
			{
				return _resetPasswordCommand ??
				       (_resetPasswordCommand = new MvxCommand(ResetPassword, () => !InFlight));
			}
		}

		public IMvxCommand SignInCommand
		{
			get
			{
				return _signInCommand ??
				       (_signInCommand = new MvxCommand(PerformSignIn, () => !InFlight));
			}
		}

		/// <summary>
		/// Builds an account from the current parent, child and limit.
		/// </summary>
		/// <returns>The account info.</returns>
		public Account GetAccountInfo ()
		{
			return new Account {
				Parent = AccountInfo.Parent,
				Child = AccountInfo.Child,
				Limit = AccountInfo.Limit
			};
		}

		private async void PerformSignIn()
		{
			// Invalid input skips the request and re-raises Email and Password, so the view can
			// show which field fails.
			if (EmailValid == true && PasswordValid == true)
			{
				InFlight = true;

				try
				{
					SignInResult result = await sdk.PerformSignIn(Email, Password);
					if (result.Successful == true)
					{
						// Subscribers hear of success before settings are written and navigation
						// starts.
						PerformSignInEvent(true);

						// These values are read from AccountInfo as it stands after the SDK call
						// returns.
						settings.Set<String>("ParentId", AccountInfo.Parent.Id.ToString());
						settings.Set<String>("ChildId", AccountInfo.Child.Id.ToString());
						settings.Set<String>("LimitId", AccountInfo.Limit.Id.ToString());
						settings.Set<String>("EmailId", AccountInfo.Email);

						ShowViewModel<AccountHomeViewModel>(disableBack: true);

						// Identify attaches name, email and currency traits to the parent's id.
						// Track then records the login, using the device's local time as a string.
						Analytics.Client.Identify(AccountInfo.Parent.Id.ToString(), new Traits() {
							{"name", AccountInfo.Parent.Name},
							{"email", AccountInfo.Parent.Email},
							{"currency", AccountInfo.Limit.CurrencyCode }
						}, new Options().SetContext(TalsalorTrackingContext.Instance));

						Analytics.Client.Track(AccountInfo.Parent.Id.ToString(), AnalyticsEventNames.LoggedIn, 
							new Segment.Model.Properties {
								{"time", DateTime.Now.ToString()}}, 
							new Options().SetContext(TalsalorTrackingContext.Instance));
					}
					else {
						// A call that returned without success passes on the result's own message.
						PerformSignInEvent(false, result.Message);
					}
				}
				catch (HttpRequestException ex)
				{
					// Both catch blocks use the same fallback text when the exception message is
					// empty.
					PerformSignInEvent(false, String.IsNullOrEmpty(ex.Message) ? "Invalid Username / Password" : ex.Message);
				}
				catch (Exception ex)
				{
					PerformSignInEvent(false, String.IsNullOrEmpty(ex.Message) ? "Invalid Username / Password" : ex.Message);
				}

				// Not in a finally, but the two catches cover every exception, so this always runs
				// once the request has started.
				InFlight = false;
			}
			else
			{
				RaisePropertyChanged(() => Email);
				RaisePropertyChanged(() => Password);
			}
		}

		private void PerformSignInEvent(bool success, string message = null)
		{
			var handler = SignInEvent;
			if (handler != null)
			{
				// Exceptions thrown by a subscriber are swallowed here, so a failing handler does
				// not change the sign-in flow.
				try
				{
					handler(this, new SdkEventArgs(success, message));
				}
				catch
				{
				}
			}
		}

		private void ResetPassword()
		{
			// InFlight is set around the navigation call, so both commands are blocked only while
			// ShowViewModel runs.
			if (!InFlight)
			{
				InFlight = true;

				ShowViewModel<ResetPasswordViewModel>();

				InFlight = false;
			}
		}

		public event EventHandler<SdkEventArgs> SignInEvent;
	}
}
