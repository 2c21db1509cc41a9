using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.Droid.Views
{
	/// <summary>
	/// A full-screen activity with a typed view model; the bindings and keyboard helpers are those of
	/// MvvmActionBarActivity.
	/// </summary>
	public abstract class MvvmActivity<TViewModel> : MvvmActionBarActivity<TViewModel> where TViewModel : IMvxViewModel
	{
		/// <summary>
		/// Tells Appboy who is signed in; local (test) accounts are not sent.
		/// </summary>
		protected void SetupAppboyUser(string email, bool localAccount)
		{
			if (localAccount)
				return;
			var appboy = Com.Appboy.Appboy.GetInstance(this);
			appboy.ChangeUser(email);
			appboy.CurrentUser.SetEmail(email);
		}
	}
}
