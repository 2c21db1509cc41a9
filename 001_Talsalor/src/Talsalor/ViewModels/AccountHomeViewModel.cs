using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
    public class AccountHomeViewModel : TalsalorViewModel<AccountHomeViewModel>
    {
        public AccountHomeViewModel()
        {
        }
    }
}
