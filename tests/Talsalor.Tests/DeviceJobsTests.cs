using System;
using System.Linq;
using Acr.Settings;
using Android.App;
using Cirrious.CrossCore;
using Talsalor.ViewModels;
using Xunit;

namespace Talsalor.Tests
{
    /// <summary>The jobs of the app, from its launcher on the device stand-in, against the server stand-in.</summary>
    [Collection("app")]
    public class DeviceJobsTests
    {
        static ISettings Settings { get { return Mvx.Resolve<ISettings>(); } }

        [Fact]
        public void Start_shows_the_walkthrough_then_the_landing_page_then_signs_in_silently()
        {
            Assert.Contains("[activity] WalkthroughView", TestApp.Start().Run());
            var d = TestApp.Start(newDevice: false);
            Assert.Contains("[activity] WalkthroughView", TestApp.LastScreen);
            Assert.Contains("[activity] FirstView", d.Run("tap button_action_skip"));
            Assert.Contains("[activity] FirstView", TestApp.Start(newDevice: false).Run());
            TestApp.SignedIn();
            var again = TestApp.Start(newDevice: false).Run();
            Assert.Contains("[activity] AccountHomeView", again);
            Assert.Contains("Welcome back, Pat Parent", again);
        }

        [Fact]
        public void Start_retries_an_unreachable_probe_and_waits_for_the_network()
        {
            TestApp.Reachable(false);
            try
            {
                var d = TestApp.Start();
                Assert.Contains("[toast] Connection failed. Retrying", TestApp.LastScreen);
                Assert.Contains("[activity] LoadingView", TestApp.LastScreen);
                TestApp.Reachable(true);
                Assert.Contains("[activity] WalkthroughView", d.Run("network on"));
            }
            finally
            {
                TestApp.Reachable(true);
            }
            var offline = TestApp.Start(connected: false);
            Assert.Contains("[toast] Connection failed. Retrying", TestApp.LastScreen);
            Assert.Contains("[activity] LoadingView", TestApp.LastScreen);
            Assert.Contains("[activity] WalkthroughView", offline.Run("network on"));
        }

        [Fact]
        public void Walkthrough_pages_forward_and_back_then_is_remembered_and_can_be_redone()
        {
            var d = TestApp.Start();
            Assert.Contains("page 1", d.Run("tap button_action_back"));
            Assert.Contains("page 0", d.Run("tap button_action_next"));
            Assert.Contains("page 3", d.Run("tap button_action_back", "tap button_action_back", "tap button_action_back"));
            Assert.Contains("[activity] FirstView", d.Run("tap button_action_back"));
            Assert.True(Settings.Contains("walkthrough"));
            Mvx.IocConstruct<FirstViewModel>().RedoWalkthroughCommand.Execute(null);
            Assert.Contains("[activity] WalkthroughView", d.Run());
            Assert.False(Settings.Contains("walkthrough"));
        }

        [Fact]
        public void Sign_in_checks_the_fields_reports_a_refusal_and_stores_the_ids()
        {
            var d = TestApp.Start();
            var screen = d.Run("tap button_action_skip", "tap signInButton", "type emailText pat@", "type passwordText abc", "tap loginButton");
            Assert.Contains("Enter a valid e-mail address", screen);
            Assert.Contains("The password needs at least 6 characters", screen);
            Assert.DoesNotContain("[dialog]", screen);
            screen = d.Run("type emailText pat@example.com", "type passwordText wrong1", "tap loginButton");
            Assert.Contains("[dialog] Login Failed | Invalid Username / Password", screen);
            screen = d.Run("dialog positive", "type passwordText secret1", "tap loginButton");
            Assert.Contains("[activity] AccountHomeView", screen);
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            Assert.Equal(pat.ParentId.ToString(), Settings.Get<string>("ParentId"));
            Assert.Equal(pat.LimitId.ToString(), Settings.Get<string>("LimitId"));
            Assert.Equal("secret1", AccountInfo.Password);
            Assert.NotEqual("secret1", Settings.Get<string>("PasswordId"));
        }

        [Fact]
        public void Reset_password_checks_the_email_and_clears_the_stored_credentials()
        {
            var d = TestApp.SignedIn();
            d = TestApp.Start(newDevice: false);
            d.Run("select menu_list 7");
            var screen = d.Run("tap signInButton", "tap resetPasswordButton", "type emailText bad", "tap resetPasswordButton");
            Assert.Contains("This e-mail address is not valid", screen);
            Assert.Contains("[dialog] Reset failed | We could not find an account with that email address.", d.Run("type emailText nobody@example.com", "tap resetPasswordButton"));
            d.Run("dialog positive", "tap signInButton", "tap resetPasswordButton");
            Assert.Contains("[dialog] E-mail sent", d.Run("type emailText pat@example.com", "tap resetPasswordButton"));
            Assert.Contains("pat@example.com", TestApp.Server.ResetMails);
            Assert.False(Settings.Contains("UsernameId") || Settings.Contains("PasswordId"));
        }

        [Fact]
        public void Sign_up_checks_the_fields_shows_the_terms_and_creates_the_account()
        {
            var d = TestApp.Start();
            var screen = d.Run("tap button_action_skip", "tap signupButton", "tap signupButton");
            Assert.Contains("[activity] SignUpView", screen);
            screen = d.Run("type fullnameText Sam Sign", "type emailText pat@example.com", "type passwordText secret9", "tap signupButton");
            Assert.Contains("An account with this e-mail already exists", screen);
            Assert.Contains("[activity] TermsOfServiceView", d.Run("tap terms_label"));
            Assert.Contains("[activity] SignUpView", d.Run("tap accept_button"));
            var email = "sam" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            Assert.Contains("[dialog] Sign up Successful", d.Run("type emailText " + email, "tap signupButton"));
            Assert.Contains("[activity] SecondWalkthroughView", d.Run("dialog positive"));
            var account = TestApp.Server.Accounts.First(a => a.Email == email);
            Assert.Equal("Sam Sign", account.Name);
            Assert.Equal(5, account.Amount);
            Assert.Equal("W", account.Interval);
            Assert.Equal("USD", account.CurrencyCode);
        }

        [Fact]
        public void Second_walkthrough_pages_to_the_home_and_is_remembered()
        {
            var d = TestApp.Start();
            var email = "sw" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            d.Run("tap button_action_skip", "tap signupButton", "type fullnameText Sue", "type emailText " + email, "type passwordText secret9", "tap signupButton", "dialog positive");
            Assert.Contains("page 1", d.Run("tap btnNextSlide"));
            Assert.Contains("page 0", d.Run("tap btnPreviousSlide"));
            Assert.Contains("[activity] AccountHomeView", d.Run("tap btnSkip"));
            Assert.True(Settings.Contains("secondwalkthrough"));
        }
    }
}
