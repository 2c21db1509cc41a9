using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.Droid.Views
{
	/// <summary>
	/// An activity with a typed view model that hosts fragments (pagers) through SupportFragmentManager.
	/// </summary>
	public abstract class MvvmFragmentActivity<TViewModel> : MvvmActionBarActivity<TViewModel> where TViewModel : IMvxViewModel
	{
	}
}
