using Acr.Settings;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.http;

namespace Talsalor.ViewModels
{
    public class SignUpViewModel : TalsalorViewModel<SignUpViewModel>
    {
        private readonly ISdkService sdk;
        private readonly ISettings settings;
        private SignUpInfo signUpInfo;

        public SignUpViewModel(ISdkService sdk, ISettings settings)
        {
            this.sdk = sdk;
            this.settings = settings;
        }

        public void Init(SignUpInfo info)
        {
            this.signUpInfo = info;
        }
    }
}
