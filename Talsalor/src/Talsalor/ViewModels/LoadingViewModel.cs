/*
 * Runs the startup gate. It checks for a network connection and probes a remote host, retrying
 * until the host is reachable. It then signs in with stored account details, or routes a user
 * without them to the walkthrough or first screen. Without a connection it shows a toast and waits
 * for a connectivity change, which restarts the probe loop off the UI thread and returns to that
 * thread for sign-in. Successful sign-in and the routes without credentials record an app-opened
 * analytics event.
 */
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Talsalor.client.http;
using Talsalor.Events;
using Talsalor.http;
using Talsalor.Services;
using Talsalor.Startup;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Segment;
using Segment.Model;
using System;
using System.Threading.Tasks;

namespace Talsalor.ViewModels
{
    public class LoadingViewModel : TalsalorViewModel<LoadingViewModel>
    {
        /// <summary>
        /// Placeholder user id sent with the app-opened event when no stored credentials exist.
        /// </summary>
        private const string noParentId = "No Parent ID Yet";

        IMvxCommand _authenticateCommand;
        bool _inFlight;

        ISdkService sdk;
        ISettings settings;
        IDialogDispatcher _dialogDispatcher;
        public IDialogDispatcher DialogDispatcher
        {
            set { this._dialogDispatcher = value; }
            get { return this._dialogDispatcher; }
        }

        public event EventHandler<SdkEventArgs> AuthenticateEvent;
        readonly ILoggerService logger;


        public LoadingViewModel(ISettings settings, ILoggerService logger, ISdkService sdk)
        {
            this.settings = settings;
            this.logger = logger;
            this.sdk = sdk;
        }

        public override async void Start()
        {
            base.Start();
            logger.Debug("ENTER:LoadingViewModel.Start");
            // Three paths: reachable goes straight to sign-in, connected but unreachable retries
            // until reachable, and offline waits for a connectivity change.
            if (IsConnected())
            {
                if (await IsRemoteReachable())
                {
                    PerformAuthentication();
                }
                else
                {
                    // Not awaited, so Start logs its exit and returns while the retry loop keeps
                    // running.
                    AttemptToConnect(() => PerformAuthentication());
                }
            }
            else
            {
                ShowFailToast();

                CrossConnectivity.Current.ConnectivityChanged += Current_ConnectivityChanged;

            }
            logger.Debug("EXIT:LoadingViewModel.Start");
        }

        private async Task<bool> IsRemoteReachable()
        {
            logger.Debug("ENTER:LoadingViewModel.IsRemoteReachable");
            // Probes a fixed host on port 80 with a 2500 ms timeout; being connected to a network
            // does not guarantee this succeeds.
            var isRemoteReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com", 80, 2500);
            logger.Debug("EXIT:LoadingViewModel.IsRemoteReachable");
            return isRemoteReachable;            
        }

        private bool IsConnected()
        {
            logger.Debug("ENTER:LoadingViewModel.IsConnected");
            var isConnected = CrossConnectivity.Current.IsConnected;
            logger.Debug("EXIT:LoadingViewModel.IsConnected");
            return isConnected;
        }

        /// <summary>
        /// Loops until the probe succeeds, showing a toast after each failure, so the callback runs
        /// exactly once and only after the host answers.
        /// </summary>
        private async Task AttemptToConnect(Action callback)
        {
            logger.Debug("ENTER:LoadingViewModel.AttemptToConnect");
            var isRemoteReachable = false;
            while (!isRemoteReachable)
            {
                if (!await IsRemoteReachable())
                {
                    ShowFailToast();
                }
                else
                {
                    isRemoteReachable = true;
                }
            }
            callback();
            logger.Debug("EXIT:LoadingViewModel.AttempToConnect");
        }

        private static void ShowFailToast()
        {
            Mvx.Resolve<IToastDispatcher>().MakeText("Connection failed.", "Retrying");
        }

        /// <summary>
        /// Unsubscribes on the first change that is a connection; changes before it are ignored.
        /// </summary>
        void Current_ConnectivityChanged(object sender, Plugin.Connectivity.Abstractions.ConnectivityChangedEventArgs e)
        {
            logger.Debug("ENTER:LoadingViewModel.Current_ConnectivityChanged");

            // We are connected again?
            if (e.IsConnected)
            {
                //UnSubscribe
                CrossConnectivity.Current.ConnectivityChanged -= Current_ConnectivityChanged;
                // The retry loop runs on a thread-pool task, and sign-in is sent back to the main
                // thread because it navigates and changes bound properties.
                Task.Run(async () =>
                {
                    await AttemptToConnect(() =>
                    {
                        InvokeOnMainThread(() =>
                        {
                            PerformAuthentication();
                        });
                    });
                });
            }
            logger.Debug("EXIT:LoadingViewModel.Current_ConnectivityChanged");
        }

        /// <summary>
        /// Setting this also raises a change for IsAuthenticated, which has no notification of its
        /// own.
        /// </summary>
        public bool InFlight
        {
            get { return _inFlight; }
            set
            {
                _inFlight = value;
                RaisePropertyChanged(() => InFlight);
                RaisePropertyChanged(() => IsAuthenticated);
            }
        }

        public bool IsAuthenticated { get; set; }

        void PerformAuthenticateEvent(bool success, string message = null)
        {
            logger.Debug("ENTER:LoadingViewModel.PerformAuthenticateEvent");
            // Handler exceptions are swallowed so a failing subscriber cannot stop the navigation
            // that follows.
            if (AuthenticateEvent != null)
            {
                try
                {
                    AuthenticateEvent(this, new SdkEventArgs(success, message));
                }
                catch { }
            }
            logger.Debug("EXIT:LoadingViewModel.PerformAuthenticateEvent");
        }

        async void PerformAuthentication()
        {
            logger.Debug("ENTER:LoadingViewModel.PerformAuthenticate");
            InFlight = true;

            // The stored UsernameId and PasswordId keys only gate this path; the sign-in itself
            // uses AccountInfo.Email and AccountInfo.Password.
            if (settings.Contains("UsernameId") && settings.Contains("PasswordId"))
            {
                var result = await sdk.PerformSignIn(AccountInfo.Email, AccountInfo.Password);
                if (result.Successful)
                {
                    // On success the parent, child and limit ids and the email are persisted; the
                    // parent id is read again below for analytics.
                    settings.Set("ParentId", AccountInfo.Parent.Id.ToString());
                    settings.Set("ChildId", AccountInfo.Child.Id.ToString());
                    settings.Set("LimitId", AccountInfo.Limit.Id.ToString());
                    settings.Set("EmailId", AccountInfo.Email);
                    PerformAuthenticateEvent(true);
                    logger.Debug("LoadingViewModel.PerformAuthenticate.ShowViewModel<AccountHomeViewModel>");
                    ShowViewModel<AccountHomeViewModel>(true);
                    InFlight = false;
                    Analytics.Client.Track (AccountInfo.Parent.Id.ToString (), AnalyticsEventNames.AppOpened, new Segment.Model.Properties (), new Segment.Model.Options ().SetContext (TalsalorTrackingContext.Instance));
                }
                else
                {
                    // On failure the SDK's message goes to subscribers and the user is sent to the
                    // first screen, with no analytics event.
                    PerformAuthenticateEvent(false, result.Message);
                    ShowViewModel<FirstViewModel>(true);
                    InFlight = false;
                }
            }
            else
            {
                // Without a stored walkthrough key the walkthrough screen is shown; with it, the
                // first screen is shown.
                if (!settings.Contains("walkthrough"))
                {
                    logger.Debug("LoadingViewModel.PerformAuthenticate.ShowViewModel<WalkthroughViewModel>");
                    ShowViewModel<WalkthroughViewModel>(true);
                    InFlight = false;
                }
                else
                {
                    logger.Debug("LoadingViewModel.PerformAuthenticate.ShowViewModel<FirstViewModel>");
                    ShowViewModel<FirstViewModel>(true);
                    InFlight = false;
                }
                Analytics.Client.Track (LoadingViewModel.noParentId, AnalyticsEventNames.AppOpened, new Segment.Model.Properties (), new Segment.Model.Options ().SetContext (TalsalorTrackingContext.Instance));

            }
            logger.Debug("EXIT:LoadingViewModel.PerformAuthenticate");
        }
    }
}
