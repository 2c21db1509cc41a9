/*
 * Exposes the entry screen's three commands, each created lazily. Sign in opens its screen
 * directly. Sign up passes a SignUpInfo built from the fixed amount and period constants plus the
 * currency service's code. Redo walkthrough clears the stored walkthrough setting, then shows the
 * walkthrough with back navigation disabled.
 */
using Cirrious.MvvmCross.ViewModels;
using Cirrious.CrossCore;
using Acr.Settings;
using Talsalor.Services;

namespace Talsalor.ViewModels
{
	/// <summary>
	/// Entry screen offering sign in, sign up and replaying the walkthrough.
	/// </summary>
	public class FirstViewModel : TalsalorViewModel<FirstViewModel>
	{
		private IMvxCommand _signInCommand;
		private IMvxCommand _signUpCommand;
		private IMvxCommand _redoWalkthrough;

		private readonly ISettings settings;
		private readonly Talsalor.http.ISdkService sdk;
		private ICurrencyService currencyService;

		/// <summary>
		/// Signup defaults to 5 per week in the currency service's code.
		/// </summary>
		private const int amount = Constants.DEFAULT_ALLOWANCE;
		private const AllowancePeriodType period = AllowancePeriodType.Week;

		public FirstViewModel(ISettings settings, ICurrencyService currencyService, Talsalor.http.ISdkService sdk)
		{
			this.currencyService = currencyService;
			this.settings = settings;
			this.sdk = sdk;
		}

		public IMvxCommand SignInCommand
		{
			get
			{
				// The command is built on first read and cached in the field, so later reads
				// return the same instance.
				return _signInCommand ??
				       (_signInCommand = new MvxCommand(() => ShowViewModel<SignInViewModel>()));
			}
		}

		public IMvxCommand SignUpCommand
		{
			get
			{
				// CurrencyCode is read each time the command executes, not when the command is
				// created.
				return _signUpCommand ??
				       (_signUpCommand = new MvxCommand(() => ShowViewModel<SignUpViewModel>(new SignUpInfo { Amount = amount, Period = period, Currency = currencyService.CurrencyCode })));
			}
		}

		public IMvxCommand RedoWalkthroughCommand
		{
			get
			{
				return _redoWalkthrough ??
				       (_redoWalkthrough = new MvxCommand(() => { settings.Remove ("walkthrough"); ShowViewModel<WalkthroughViewModel>(disableBack:true);}));
			}
		}
	}
}
