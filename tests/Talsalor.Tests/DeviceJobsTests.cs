/*
 * Drives the app on a scripted device from its launcher and checks every user-facing job:
 * walkthroughs, sign-in, sign-up, reset, home, allowance, history, games, news, FAQ, support, the
 * account provider and the idle lock. TestApp.Start boots the app, optionally on a fresh device or
 * offline, and returns a handle whose Run takes commands such as "tap id", "type id text", "select
 * id n", "dialog positive", "network on", "open url", "query uri" and "back". Run returns a text
 * dump of the screen; the tests search that dump for markers like "[activity] X", "[fragment] X",
 * "[dialog] title | message" and "[toast] text". TestApp.SignedIn leaves the app on the home
 * screen after a sign-in. TestApp.Server holds the accounts, mails, tickets and votes that the app
 * changes. Tests that change shared server state or reachability put it back in finally blocks,
 * because the other tests in the "app" collection rely on the seeded account and password.
 */
using System;
using System.Linq;
using Acr.Settings;
using Android.App;
using Cirrious.CrossCore;
using Talsalor.ViewModels;
using Xunit;

namespace Talsalor.Tests
{
    /// <summary>What the app does, from its launcher on the device stand-in, against the server stand-in.</summary>
    [Collection("app")]
    public class DeviceJobsTests
    {
        /// <summary>
        /// Resolved on each access, so it always reads the settings instance registered by the
        /// current boot.
        /// </summary>
        static ISettings Settings { get { return Mvx.Resolve<ISettings>(); } }

        [Fact]
        public void Start_shows_the_walkthrough_then_the_landing_page_then_signs_in_silently()
        {
            // A new device starts on the first walkthrough.
            Assert.Contains("[activity] WalkthroughView", TestApp.Start().Run());
            // With newDevice false the stored settings are kept, and the walkthrough still shows
            // because it was never finished or skipped.
            var d = TestApp.Start(newDevice: false);
            Assert.Contains("[activity] WalkthroughView", TestApp.LastScreen);
            Assert.Contains("[activity] FirstView", d.Run("tap button_action_skip"));
            // Skipping is remembered, so the next start goes straight to the landing page.
            Assert.Contains("[activity] FirstView", TestApp.Start(newDevice: false).Run());
            TestApp.SignedIn();
            // Stored credentials from SignedIn let the next start reach the home screen without
            // any typing.
            var again = TestApp.Start(newDevice: false).Run();
            Assert.Contains("[activity] AccountHomeView", again);
            Assert.Contains("Welcome back, Pat Parent", again);
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            // Changing the password on the server makes the stored credentials fail, so the silent
            // sign-in falls back to the landing page.
            pat.Password = "changed1";
            try
            {
                Assert.Contains("[activity] FirstView", TestApp.Start(newDevice: false).Run());
            }
            finally
            {
                // Restored in finally, because the other tests sign in with secret1.
                pat.Password = "secret1";
            }
        }

        [Fact]
        public void Start_retries_an_unreachable_probe_and_waits_for_the_network()
        {
            // A failed reachability probe keeps the app on the loading screen and shows a retry
            // toast instead of moving on.
            TestApp.Reachable(false);
            try
            {
                var d = TestApp.Start();
                Assert.Contains("[toast] Connection failed. Retrying", TestApp.LastScreen);
                Assert.Contains("[activity] LoadingView", TestApp.LastScreen);
                TestApp.Reachable(true);
                // "network on" triggers the retry, which now reaches the server and proceeds to
                // the walkthrough.
                Assert.Contains("[activity] WalkthroughView", d.Run("network on"));
            }
            finally
            {
                // Repeated in finally so that a failed assertion cannot leave the server
                // unreachable for later tests.
                TestApp.Reachable(true);
            }
            // The same waiting holds when the device itself starts offline; "network off" keeps it
            // waiting, and only "network on" moves it on.
            var offline = TestApp.Start(connected: false);
            Assert.Contains("[toast] Connection failed. Retrying", TestApp.LastScreen);
            Assert.Contains("[activity] LoadingView", TestApp.LastScreen);
            Assert.Contains("[activity] LoadingView", offline.Run("network off"));
            Assert.Contains("[activity] WalkthroughView", offline.Run("network on"));
        }

        [Fact]
        public void Walkthrough_pages_forward_and_back_then_is_remembered_and_can_be_redone()
        {
            var d = TestApp.Start();
            // On this screen button_action_back moves from page 0 to page 1 and button_action_next
            // moves back to page 0. Four more taps of button_action_back reach page 4, and a fifth
            // leaves for FirstView.
            Assert.Contains("page 1", d.Run("tap button_action_back"));
            Assert.Contains("page 0", d.Run("tap button_action_next"));
            Assert.Contains("page 4", d.Run("tap button_action_back", "tap button_action_back", "tap button_action_back", "tap button_action_back"));
            Assert.Contains("[activity] FirstView", d.Run("tap button_action_back"));
            Assert.True(Settings.Contains("walkthrough"));
            // The redo command removes the key and shows the walkthrough again; Run with no
            // commands then returns the current screen.
            Mvx.IocConstruct<FirstViewModel>().RedoWalkthroughCommand.Execute(null);
            Assert.Contains("[activity] WalkthroughView", d.Run());
            Assert.False(Settings.Contains("walkthrough"));
        }

        [Fact]
        public void Sign_in_checks_the_fields_reports_a_refusal_and_stores_the_ids()
        {
            var d = TestApp.Start();
            // Invalid fields produce inline messages and no dialog, so no request reaches the
            // server.
            var screen = d.Run("tap button_action_skip", "tap signInButton", "type emailText pat@", "type passwordText abc", "tap loginButton");
            Assert.Contains("Enter a valid e-mail address", screen);
            Assert.Contains("The password needs at least 6 characters", screen);
            Assert.DoesNotContain("[dialog]", screen);
            screen = d.Run("type emailText pat@example.com", "type passwordText wrong1", "tap loginButton");
            // A wrong password produces the server's refusal as a dialog.
            Assert.Contains("[dialog] Login Failed | Invalid Username / Password", screen);
            // The e-mail typed earlier stays in its field, so only the password is retyped.
            screen = d.Run("dialog positive", "type passwordText secret1", "tap loginButton");
            Assert.Contains("[activity] AccountHomeView", screen);
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            // Sign-in stores the parent and limit ids as strings in the settings.
            Assert.Equal(pat.ParentId.ToString(), Settings.Get<string>("ParentId"));
            Assert.Equal(pat.LimitId.ToString(), Settings.Get<string>("LimitId"));
            // The plain password is kept in AccountInfo, and the stored PasswordId value is
            // something other than that plain text.
            Assert.Equal("secret1", AccountInfo.Password);
            Assert.NotEqual("secret1", Settings.Get<string>("PasswordId"));
        }

        [Fact]
        public void Reset_password_checks_the_email_and_clears_the_stored_credentials()
        {
            TestApp.SignedIn();
            var d = TestApp.Start(newDevice: false);
            d.Run("select menu_list 7");
            var screen = d.Run("tap signInButton", "tap resetPasswordButton", "type emailText bad", "tap resetPasswordButton");
            Assert.Contains("This e-mail address is not valid", screen);
            // An unknown address passes the local format check, and the server's refusal then
            // shows as a dialog.
            Assert.Contains("[dialog] Reset failed | We could not find an account with that email address.", d.Run("type emailText nobody@example.com", "tap resetPasswordButton"));
            d.Run("dialog positive", "tap signInButton", "tap resetPasswordButton");
            Assert.Contains("[dialog] E-mail sent", d.Run("type emailText pat@example.com", "tap resetPasswordButton"));
            Assert.Contains("pat@example.com", TestApp.Server.ResetMails);
            // A reset request removes both stored credentials, so the next start cannot sign in
            // silently.
            Assert.False(Settings.Contains("UsernameId") || Settings.Contains("PasswordId"));
        }

        [Fact]
        public void Sign_up_checks_the_fields_shows_the_terms_and_creates_the_account()
        {
            var d = TestApp.Start();
            // The first tap opens the sign-up form from the landing page; the second, on the empty
            // form, leaves it open.
            var screen = d.Run("tap button_action_skip", "tap signupButton", "tap signupButton");
            Assert.Contains("[activity] SignUpView", screen);
            screen = d.Run("type fullnameText Sam Sign", "type emailText pat@example.com", "type passwordText secret9", "tap signupButton");
            // The server reports an address already in use as an inline message and not as a
            // dialog.
            Assert.Contains("An account with this e-mail already exists", screen);
            screen = d.Run("tap terms_label");
            Assert.Contains("[activity] TermsOfServiceView", screen);
            Assert.Contains("<h1>Terms of service</h1>", screen);
            Assert.Contains("[activity] SignUpView", d.Run("tap accept_button"));
            // Six hex characters of a new Guid keep the address unique across runs against the
            // same server accounts.
            var email = "sam" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            Assert.Contains("[dialog] Sign up Successful", d.Run("type emailText " + email, "tap signupButton"));
            Assert.Contains("[activity] SecondWalkthroughView", d.Run("dialog positive"));
            var account = TestApp.Server.Accounts.First(a => a.Email == email);
            Assert.Equal("Sam Sign", account.Name);
            // A new account gets the default allowance of 5 USD, with interval code "W".
            Assert.Equal(5, account.Amount);
            Assert.Equal("W", account.Interval);
            Assert.Equal("USD", account.CurrencyCode);
        }

        [Fact]
        public void Second_walkthrough_pages_to_the_home_and_is_remembered()
        {
            var d = TestApp.Start();
            var email = "sw" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            Assert.Contains("[activity] SecondWalkthroughView", d.Run("tap button_action_skip", "tap signupButton", "type fullnameText Sue", "type emailText " + email, "type passwordText secret9", "tap signupButton", "dialog positive"));
            // The Next and Previous buttons move one page at a time; from page 3 one more Next
            // leaves for the home screen.
            Assert.Contains("page 1", d.Run("tap btnNextSlide"));
            Assert.Contains("page 0", d.Run("tap btnPreviousSlide"));
            Assert.Contains("page 3", d.Run("tap btnNextSlide", "tap btnNextSlide", "tap btnNextSlide"));
            Assert.Contains("[activity] AccountHomeView", d.Run("tap btnNextSlide"));
            // Finishing stores "secondwalkthrough" so that the second walkthrough is not shown
            // again.
            Assert.True(Settings.Contains("secondwalkthrough"));
        }
    
        [Fact]
        public void Home_shows_the_menu_the_balance_and_the_countdown_and_follows_deep_links()
        {
            var d = TestApp.SignedIn();
            var screen = TestApp.LastScreen;
            Assert.Contains("Welcome back, Pat Parent", screen);
            // The balance and the allowance come from the seeded account and appear both as a
            // figure and in a sentence.
            Assert.Contains("Money Left 17.76", screen);
            Assert.Contains("$17.76 of the $20.00 allowance is left.", screen);
            Assert.Contains("daysTitle (TextView) \"Days\"", screen);
            // These labels in this order fix the menu_list positions used by the other tests, from
            // 0 for Home to 7 for Log Out.
            foreach (var item in new[] { "Home", "Allowance", "Transaction History", "Games", "News", "FAQ", "Contact Us", "Log Out" })
                Assert.Contains("(TextView) \"" + item + "\"", screen);
            Assert.Contains("[fragment] GameView", d.Run("open talsalor://games"));
        }

        [Fact]
        public void Allowance_asks_the_password_then_saves_amount_period_and_currency()
        {
            var d = TestApp.SignedIn();
            // Position 1 (Allowance) first asks for the current password, and a wrong one shows an
            // inline message.
            Assert.Contains("Wrong password", d.Run("select menu_list 1", "type OldPasswordInput nope", "tap AuthenticateButton"));
            Assert.Contains("[fragment] UpdateAllowanceView", d.Run("type OldPasswordInput secret1", "tap AuthenticateButton"));
            // Both zero and an empty amount keep Save disabled.
            Assert.Contains("\"Save\" disabled", d.Run("type textField1 0"));
            Assert.Contains("\"Save\" disabled", d.Run("type textField1 "));
            TestApp.Reachable(false);
            try
            {
                // With the server unreachable, Save shows an error dialog rather than a screen
                // change; reachability is restored in finally.
                Assert.Contains("[dialog] Oops", d.Run("type textField1 30", "tap signingupbutton"));
            }
            finally
            {
                TestApp.Reachable(true);
            }
            var screen = d.Run("dialog positive", "select periodSpinner 1", "tap signingupbutton");
            Assert.Contains("of the $30.00 allowance is left.", screen);
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            Assert.Equal(30, pat.Amount);
            Assert.Equal("M", pat.Interval);
            // Opens the allowance activity directly with isSignup "false", the path used outside
            // sign-up, to show that it reloads the saved amount.
            Mvx.Resolve<Cirrious.MvvmCross.Views.IMvxViewDispatcher>().ShowViewModel(new Cirrious.MvvmCross.ViewModels.MvxViewModelRequest(typeof(AllowanceViewModel), new System.Collections.Generic.Dictionary<string, string> { { "isSignup", "false" } }));
            Assert.Contains("[activity] AllowanceView", d.Run());
            Assert.Contains("\"30\"", TestApp.LastScreen);
        }

        [Fact]
        public void Transaction_history_totals_each_period()
        {
            var d = TestApp.SignedIn();
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            // Sums the seeded transactions whose local time matches the period and formats the
            // total as currency in the device locale, the way the screen shows it.
            string Total(Func<DateTime, bool> inPeriod) { return pat.Transactions.Where(t => inPeriod(t.Date.ToLocalTime())).Sum(t => (decimal)t.Amount).ToString("C", Device.Device.Locale); }
            var today = DateTime.Today;
            // Steps back to Monday: Sunday (0) gives (0+6)%7 = 6 days back, and Monday (1) gives
            // 0.
            var monday = today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
            // Tabs 0, 1 and 2 show today, the week from Monday and the calendar month; t.Date
            // drops the time so that same-day purchases match today.
            Assert.Contains("total (TextView) \"" + Total(t => t.Date == today) + "\"", d.Run("select menu_list 2"));
            Assert.Contains("total (TextView) \"" + Total(t => t.Date >= monday) + "\"", d.Run("select android:tabs 1"));
            Assert.Contains("total (TextView) \"" + Total(t => t.Month == today.Month && t.Year == today.Year) + "\"", d.Run("select android:tabs 2"));
        }

        [Fact]
        public void Games_list_the_catalogue_and_open_the_store_or_say_it_is_missing()
        {
            var d = TestApp.SignedIn();
            var screen = d.Run("select menu_list 3");
            Assert.Contains("[fragment] GameView", screen);
            Assert.Contains("gameList (MvxListView)", screen);
            // Without the store package installed, choosing a game shows a toast instead of
            // opening anything.
            Assert.Contains("[toast] Google Play is not installed", d.Run("select gameList 0"));
            d.InstalledPackages.Add("com.android.vending");
            // Leaving and reopening the games screen makes it see the newly added package before
            // the game is chosen again.
            d.Run("select menu_list 0", "select menu_list 3", "select gameList 0");
            Assert.StartsWith("market://details?id=com.example.", d.ExternalIntents.Last().Data.ToString());
            // Puzzle Pond is first in the catalogue and third on the Featured tab shown.
            d.Run("select menu_list 0", "open talsalor://games?id=com.example.game1");
            Assert.Equal(2, ((Android.Widget.AdapterView)d.TopActivity.FindViewById(Talsalor.Droid.Resource.Id.gameList)).SelectedItemPosition);
        }

        [Fact]
        public void News_shows_the_feed_and_its_unread_count_on_the_menu()
        {
            var d = TestApp.SignedIn();
            // The unread news count shows on the menu before the news screen is ever opened.
            Assert.Contains("name_count (TextView) \"3\"", TestApp.LastScreen);
            var screen = d.Run("select menu_list 4");
            Assert.Contains("[fragment] NewsView", screen);
            Assert.Contains("com_appboy_card_title (TextView) \"Set the allowance\"", screen);
        }

        [Fact]
        public void FAQ_loads_the_shipped_index_and_back_returns_to_it_from_a_sub_page()
        {
            var d = TestApp.SignedIn();
            Assert.Contains("url file:///android_asset/FAQ/index.html", d.Run("select menu_list 5"));
            // Post runs the load on the device's UI thread, as a link tap inside the page would,
            // to open a sub-page.
            d.Post(() => ((Android.Webkit.WebView)d.TopActivity.FindViewById(Talsalor.Droid.Resource.Id.faqWebView)).LoadUrl("file:///android_asset/FAQ/allowance.html"));
            Assert.Contains("url file:///android_asset/FAQ/allowance.html", d.Run());
            // Back from a sub-page goes back within the FAQ web view to the index instead of
            // leaving the fragment.
            var screen = d.Run("back");
            Assert.Contains("[fragment] FAQView", screen);
            Assert.Contains("url file:///android_asset/FAQ/index.html", screen);
        }

        [Fact]
        public void Support_ticket_reaches_the_helpdesk_or_shows_the_reason_and_opens_the_site()
        {
            var d = TestApp.SignedIn();
            var screen = d.Run("select menu_list 6", "type txtDescription Balance looks wrong", "tap btnSubmit");
            Assert.Contains("[dialog] Thank you", screen);
            var ticket = TestApp.Server.Tickets.Last();
            // The ticket takes the requester's name and e-mail from the signed-in account, and its
            // first custom field carries the platform.
            Assert.Equal("Pat Parent", (string)ticket["requester"]["name"]);
            Assert.Equal("pat@example.com", (string)ticket["requester"]["email"]);
            Assert.Equal("ANDROID", (string)ticket["custom_fields"][0]["value"]);
            Assert.Contains("[fragment] AccountInfoView", d.Run("dialog positive"));
            try
            {
                // With the device offline the ticket is not sent, and confirming the dialog opens
                // a website through an external intent.
                Assert.Contains("[dialog] Not sent", d.Run("network off", "select menu_list 6", "type txtDescription Again", "tap btnSubmit"));
                d.Run("dialog positive");
                Assert.StartsWith("http", d.ExternalIntents.Last().Data.ToString());
            }
            finally
            {
                // Reconnects in finally so that the last submit and later tests run online.
                d.Run("network on");
            }
            // Once the device is online again the same text is accepted, so a failed send does not
            // block a retry.
            Assert.Contains("[dialog] Thank you", d.Run("select menu_list 6", "type txtDescription Again", "tap btnSubmit"));
        }

        [Fact]
        public void Account_provider_serves_the_ids_after_sign_in_and_none_after_log_out()
        {
            var d = TestApp.SignedIn();
            var pat = TestApp.Server.Accounts.First(a => a.Email == "pat@example.com");
            var rows = d.Run("query content://com.talsalor.AccountProvider/ids");
            // The provider returns one row per account with parent, child and limit ids and the
            // e-mail, separated by " | ".
            Assert.Contains(pat.ParentId + " | " + pat.ChildId + " | " + pat.LimitId + " | pat@example.com", rows);
            Assert.Contains("[activity] FirstView", d.Run("select menu_list 7"));
            // After log out the provider no longer returns the account's row.
            Assert.DoesNotContain("pat@example.com", d.Run("query content://com.talsalor.AccountProvider/ids"));
        }

        [Fact]
        public void Two_idle_minutes_lock_the_account_back_to_the_landing_page()
        {
            var d = TestApp.SignedIn();
            Assert.Contains("[fragment] NewsView", d.Run("select menu_list 4"));
            // Moving the last interaction three minutes back puts it past the idle limit in the
            // test name, so the next menu choice returns to the landing page.
            Security.LastInteraction = DateTime.Now.AddMinutes(-3);
            Assert.Contains("[activity] FirstView", d.Run("select menu_list 5"));
        }
    }
}
