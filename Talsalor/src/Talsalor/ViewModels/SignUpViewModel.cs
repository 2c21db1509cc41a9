using System;
using System.Net;
using System.Threading.Tasks;
using Acr.Settings;
using Cirrious.MvvmCross.ViewModels;
using com.talsalor.model;
using Talsalor.client.http;
using Talsalor.Events;
using Talsalor.http;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// Creates a parent account with the allowance defaults it is given, then signs the parent in.
	/// </summary>
	public class SignUpViewModel : TalsalorViewModel<SignUpViewModel>
	{
		/// <summary>
		/// The form asks nothing about the child, so the account starts with this name.
		/// </summary>
		private const string childName = "Child";

		private string _fullname;
		private string _email;
		private string _password;
		private bool _emailExists;
		private bool _serverError;
		private bool _inFlight;
		private IMvxCommand _signUpCommand;
		private IMvxCommand _showTermsCommand;

		private readonly ISdkService sdk;
		private readonly ISettings settings;
		private SignUpInfo signUpInfo;

		public event EventHandler<SdkEventArgs> SignUpEvent;

		public SignUpViewModel(ISdkService sdk, ISettings settings)
		{
			this.sdk = sdk;
			this.settings = settings;
		}

		/// <summary>
		/// Receives the amount, period and currency that FirstViewModel passes.
		/// </summary>
		public void Init(SignUpInfo info)
		{
			this.signUpInfo = info;
		}

		public string Fullname
		{
			get { return _fullname; }
			set
			{
				_fullname = value;
				RaisePropertyChanged(() => Fullname);
				RaisePropertyChanged(() => SignUpCommand);
			}
		}

		public bool FullnameValid
		{
			get { return !string.IsNullOrWhiteSpace(Fullname); }
		}

		public string Email
		{
			get { return _email; }
			set
			{
				_email = value;
				// What the server said was about the previous address.
				if (EmailExists)
					EmailExists = false;
				if (ServerError)
					ServerError = false;
				RaisePropertyChanged(() => Email);
				RaisePropertyChanged(() => SignUpCommand);
			}
		}

		public bool EmailValid
		{
			get { return !string.IsNullOrEmpty(Email) && Validation.IsEmail(Email); }
		}

		public bool EmailExists
		{
			get { return _emailExists; }
			set
			{
				_emailExists = value;
				RaisePropertyChanged(() => EmailExists);
			}
		}

		public bool ServerError
		{
			get { return _serverError; }
			set
			{
				_serverError = value;
				RaisePropertyChanged(() => ServerError);
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
				_password = value;
				RaisePropertyChanged(() => Password);
				RaisePropertyChanged(() => SignUpCommand);
			}
		}

		public bool PasswordValid
		{
			get { return Validation.IsPassword(Password); }
		}

		public bool InFlight
		{
			get { return _inFlight; }
			set
			{
				_inFlight = value;
				RaisePropertyChanged(() => InFlight);
				RaisePropertyChanged(() => SignUpCommand);
			}
		}

		public IMvxCommand SignUpCommand
		{
			get
			{
				return _signUpCommand ??
				       (_signUpCommand = new MvxCommand(PerformSignUp, () => !InFlight));
			}
		}

		public IMvxCommand ShowTermsCommand
		{
			get
			{
				return _showTermsCommand ??
				       (_showTermsCommand = new MvxCommand(() => ShowViewModel<TermsOfServiceViewModel>()));
			}
		}

		/// <summary>
		/// The values the account was created with, for analytics; the password is left out.
		/// </summary>
		public SignUpInfo GetAccountSignUpInfo()
		{
			signUpInfo.Fullname = Fullname;
			signUpInfo.Email = Email;
			return signUpInfo;
		}

		/// <summary>
		/// Builds an account from the current parent, child and limit.
		/// </summary>
		public Account GetAccountInfo()
		{
			return new Account {
				Parent = AccountInfo.Parent,
				Child = AccountInfo.Child,
				Limit = AccountInfo.Limit
			};
		}

		public void GotoTo2ndWalkthrough()
		{
			ShowViewModel<SecondWalkthroughViewModel>(true);
		}

		/// <summary>
		/// A known e-mail only sets EmailExists. Otherwise the account is created and signed in,
		/// and SignUpEvent reports the outcome.
		/// </summary>
		private async void PerformSignUp()
		{
			// Invalid input only re-raises the fields so the view can show its errors.
			if (!FullnameValid || !EmailValid || !PasswordValid)
			{
				RaisePropertyChanged(() => Fullname);
				RaisePropertyChanged(() => Email);
				RaisePropertyChanged(() => Password);
				return;
			}

			InFlight = true;
			ServerError = false;
			bool success = false;
			string message = null;
			try
			{
				if (await IsKnownEmail(Email))
				{
					EmailExists = true;
				}
				else
				{
					var limit = new Limit(signUpInfo.Amount, signUpInfo.Currency, ToInterval(signUpInfo.Period));
					await sdk.createAccount(new Parent(Fullname, Email, Password), new Child(childName), limit);

					SignInResult result = await sdk.PerformSignIn(Email, Password);
					success = result.Successful;
					message = result.Message;
					if (success)
					{
						// Stored as SignInViewModel stores them.
						settings.Set<String>("ParentId", AccountInfo.Parent.Id.ToString());
						settings.Set<String>("ChildId", AccountInfo.Child.Id.ToString());
						settings.Set<String>("LimitId", AccountInfo.Limit.Id.ToString());
						settings.Set<String>("EmailId", AccountInfo.Email);
					}
				}
			}
			catch (Exception ex)
			{
				success = false;
				message = ex.Message;
				ServerError = true;
			}
			InFlight = false;

			if (!EmailExists)
				PerformSignUpEvent(success, message);
		}

		/// <summary>
		/// The server answers 404 for an unknown address, which emailExists throws.
		/// </summary>
		private async Task<bool> IsKnownEmail(string email)
		{
			try
			{
				return await sdk.emailExists(email);
			}
			catch (HttpStatusCodeException ex)
			{
				if (ex.StatusCode != HttpStatusCode.NotFound)
					throw;
				return false;
			}
		}

		private static ResetInterval ToInterval(AllowancePeriodType period)
		{
			switch (period)
			{
				case AllowancePeriodType.Month:
					return ResetInterval.Monthly;
				case AllowancePeriodType.Day:
					return ResetInterval.Daily;
				default:
					return ResetInterval.Weekly;
			}
		}

		private void PerformSignUpEvent(bool success, string message = null)
		{
			var handler = SignUpEvent;
			if (handler != null)
				handler(this, new SdkEventArgs(success, message));
		}
	}
}
