/*
 * Ends the second walkthrough: GotoAccountHomePage stores a secondwalkthrough setting holding the
 * string true, then navigates to the account home screen.
 */
using Acr.Settings;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
    public class SecondWalkthroughViewModel : TalsalorViewModel<SecondWalkthroughViewModel>
    {
        private readonly ISettings settings;

        public SecondWalkthroughViewModel(ISettings settings)
        {
            this.settings = settings;
        }

        public void GotoAccountHomePage()
        {
            this.settings.Set("secondwalkthrough", "true");
            ShowViewModel<AccountHomeViewModel>(true);
        }
    }
}
