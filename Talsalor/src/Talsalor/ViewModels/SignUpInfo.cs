/*
 * Plain data holder for sign-up: full name, email, password, terms acceptance, and allowance
 * amount, period and currency, with no validation.
 */
namespace Talsalor.ViewModels
{
    public class SignUpInfo
    {
		public string Fullname
		{
			get;
			set;
		}

		public string Email
		{
			get;
			set;
		}

		public string Password
		{
			get;
			set;
		}

		public bool TermsAccepted
		{
			get;
			set;
		}

		public int Amount
		{
			get;
			set;
		}

		public AllowancePeriodType Period
		{
			get;
			set;
		}

		public string Currency
		{
			get;
			set;
		}
	}
}
