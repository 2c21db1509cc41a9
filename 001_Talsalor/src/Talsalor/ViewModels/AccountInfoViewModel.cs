using Acr.Settings;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;

namespace Talsalor.ViewModels
{
    public class AccountInfoViewModel : TalsalorViewModel<AccountInfoViewModel>
    {
        private readonly ISdkService sdk;
        private readonly ISettings settings;

        public AccountInfoViewModel(ISdkService sdk, ISettings settings)
        {
            this.sdk = sdk;
            this.settings = settings;
        }
    }
}
