/*
 * Screen whose one action, GotoHome, navigates to the account info view model.
 */
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
    public class NewsViewModel : TalsalorViewModel<NewsViewModel>
    {
		public void GotoHome()
		{
			ShowViewModel<AccountInfoViewModel>();
		}
    }
}
