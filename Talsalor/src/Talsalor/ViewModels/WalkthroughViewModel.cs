using Acr.Settings;
using Cirrious.MvvmCross.ViewModels;

namespace Talsalor.ViewModels
{
    public class WalkthroughViewModel : TalsalorViewModel<WalkthroughViewModel>
    {
        private readonly ISettings settings;

        public WalkthroughViewModel(ISettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Marks the walkthrough as seen before moving to the landing page.
        /// </summary>
        public void GotoLandingPage()
        {
            this.settings.Set("walkthrough", "true");
            ShowViewModel<FirstViewModel>(true);
        }
    }
}
