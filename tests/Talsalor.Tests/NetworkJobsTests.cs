/*
 * Exercises the core's network calls directly, through the services that App registers in the Mvx
 * container, against the server held by TestApp. Each test reads the server's recorded accounts,
 * votes, mails and tickets to confirm what actually arrived. Sign-in, account creation, limit
 * updates, history, voting, password reset, configuration, the game lists, support tickets and the
 * reachability probe are covered.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Acr.Settings;
using Cirrious.CrossCore;
using com.talsalor.model;
using Plugin.Connectivity;
using Talsalor.http;
using Talsalor.Services;
using Talsalor.Startup;
using Talsalor.ViewModels;
using Xunit;

namespace Talsalor.Tests
{
    /// <summary>The core's network calls, through the classes as App registers them, against the server stand-in.</summary>
    [Collection("app")]
    public class NetworkJobsTests
    {
        /// <summary>
        /// The shared server whose recorded state the tests check.
        /// </summary>
        readonly TalsalorServer.Server server = TestApp.Server;
        readonly ISdkService sdk;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test boots the app and resolves the
        /// SDK service again.
        /// </summary>
        public NetworkJobsTests()
        {
            TestApp.Boot();
            sdk = Mvx.Resolve<ISdkService>();
        }

        [Fact]
        public async Task Sign_in_fills_the_account_or_reports_the_servers_refusal()
        {
            // A wrong password returns an unsuccessful result carrying the server's message; it
            // does not throw.
            var wrong = await sdk.PerformSignIn("pat@example.com", "wrong-one");
            Assert.False(wrong.Successful);
            Assert.Contains("Invalid Username / Password", wrong.Message);

            var right = await sdk.PerformSignIn("pat@example.com", "secret1");
            Assert.True(right.Successful);
            Assert.Equal("Pat Parent", AccountInfo.Parent.Name);
            Assert.Equal(server.Accounts[0].LimitId, AccountInfo.Limit.Id);
            Assert.Equal("pat@example.com", AccountInfo.Email);
        }

        [Fact]
        public async Task A_created_account_can_sign_in_and_its_email_is_then_known()
        {
            var email = "new" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            // For an unknown address emailExists throws HttpStatusCodeException rather than
            // returning false, so the fresh address is known to be unused.
            await Assert.ThrowsAsync<HttpStatusCodeException>(() => sdk.emailExists(email));
            var account = await sdk.createAccount(new Parent("Sam", email, "secret2"), new Child("Lee"), new Limit(5, "CAD", ResetInterval.Weekly));
            // The server assigns the limit id, and the returned account carries it.
            Assert.NotEqual(Guid.Empty, account.Limit.Id);
            Assert.True(await sdk.emailExists(email));
            Assert.True((await sdk.PerformSignIn(email, "secret2")).Successful);
            Assert.Equal("CAD", AccountInfo.Limit.CurrencyCode);
        }

        [Fact]
        public async Task An_updated_limit_is_read_back_with_its_balance()
        {
            var email = "lim" + Guid.NewGuid().ToString("N").Substring(0, 6) + "@example.com";
            var a = await sdk.createAccount(new Parent("Al", email, "secret3"), new Child("Bo"), new Limit(5, "USD", ResetInterval.Weekly));
            await sdk.authenticate(email, "secret3");
            var updated = await sdk.updateLimit(email, "secret3", a.Parent.Id, a.Child.Id, a.Limit.Id, new Limit(12, "EUR", ResetInterval.Monthly));
            var read = await sdk.Session.getLimit(a.Parent.Id, a.Child.Id, a.Limit.Id);
            Assert.Equal(12, read.Amount);
            // After an update the balance starts at the new amount of 12.
            Assert.Equal(12, read.Balance);
            Assert.Same(ResetInterval.Monthly, read.Interval);
            // The monthly reset date lies within one month of now.
            Assert.True(read.ResetDate > DateTime.UtcNow && read.ResetDate <= DateTime.UtcNow.AddMonths(1));
        }

        [Fact]
        public async Task Transaction_history_lists_the_seeded_purchases()
        {
            var pat = server.Accounts.First(x => x.Email == "pat@example.com");
            await sdk.authenticate("pat@example.com", "secret1");
            var history = await sdk.Session.getTransactionHistory(pat.ParentId, pat.ChildId);
            Assert.Equal(pat.Transactions.Count, history.Count);
            // Amounts are cast to decimal so that the server's seeded sum and the client's sum
            // compare as the same type.
            Assert.Equal(pat.Transactions.Sum(t => (decimal)t.Amount), history.Sum(t => t.Amount));
        }

        [Fact]
        public async Task Submit_vote_sends_only_the_voted_ids()
        {
            var pat = server.Accounts.First(x => x.Email == "pat@example.com");
            var candidates = new[] { new Candidate { Id = "g1", HasVoted = true }, new Candidate { Id = "g2" }, new Candidate { Id = "g3", HasVoted = true } };
            var result = await sdk.submitVote("pat@example.com", "secret1", candidates.ToList(), pat.ParentId);
            Assert.Equal(200, result.Item1);
            // Only candidates with HasVoted set are sent, in list order, so g2 is dropped.
            Assert.Equal(new[] { "g1", "g3" }, server.Votes.Last(v => v.ParentId == pat.ParentId).GameIds);
        }

        [Fact]
        public async Task Reset_password_is_sent_for_a_known_email_only()
        {
            Assert.Equal(200, (await sdk.resetPassword("pat@example.com")).Item1);
            Assert.Contains("pat@example.com", server.ResetMails);
            // An unknown address makes resetPassword throw HttpStatusCodeException rather than
            // return a status.
            await Assert.ThrowsAsync<HttpStatusCodeException>(() => sdk.resetPassword("nobody@example.com"));
        }

        [Fact]
        public void Config_urls_and_default_limit_reach_the_settings_and_games_fill_the_lists()
        {
            var config = Mvx.Resolve<IConfigService>().Configuration;
            // A second read of Configuration on another thread must finish within ten seconds.
            Assert.True(Task.Run(() => Mvx.Resolve<IConfigService>().Configuration).Wait(10000));
            var settings = Mvx.Resolve<ISettings>();
            Assert.Equal(config.urls.games, settings.Get<string>(ConfigSettingsKeys.games));
            // The configured default limit of 5 is stored in the settings; sign-up uses it for a
            // new account's allowance.
            Assert.Equal(5, settings.Get<int>(ConfigSettingsKeys.limit));

            var games = Mvx.IocConstruct<GameViewModel>();
            var loaded = new ManualResetEventSlim();
            // Loading is detected through PropertyChanged once the list has any games, with a
            // ten-second wait.
            games.PropertyChanged += (s, e) => { if (games.Games.Count > 0) loaded.Set(); };
            games.Start();
            Assert.True(loaded.Wait(10000));
            Assert.Equal(games.Games.Count(g => g.Featured), games.Featured.Count());
            // Top is ordered by ascending Index and leaves out games with Index 0; New starts with
            // the most recently created game.
            Assert.Equal(games.Top.Select(g => g.Index).OrderBy(i => i), games.Top.Select(g => g.Index));
            Assert.DoesNotContain(games.Top, g => g.Index == 0);
            Assert.Equal(games.Games.Max(g => g.Created), games.New.First().Created);

            var played = new PlayedGamesViewModel(config.urls.voting, Mvx.Resolve<ICompressionService>());
            var playedLoaded = new ManualResetEventSlim();
            played.PropertyChanged += (s, e) => { if (played.Games != null && played.Games.Count > 0) playedLoaded.Set(); };
            played.Start();
            Assert.True(playedLoaded.Wait(10000));
            Assert.Equal(games.Games.Count, played.Games.Count);

            // A URL that returns a configuration file instead of a game list ends with an empty,
            // non-null list rather than an exception.
            var notGames = new PlayedGamesViewModel("https://static.config.example/config/ANDROID/1.0/config.yaml", Mvx.Resolve<ICompressionService>());
            var failed = new ManualResetEventSlim();
            notGames.PropertyChanged += (s, e) => { if (notGames.Games != null) failed.Set(); };
            notGames.Start();
            Assert.True(failed.Wait(10000));
            Assert.Empty(notGames.Games);
        }

        [Fact]
        public async Task A_support_ticket_reaches_the_helpdesk()
        {
            // The helpdesk answers with 201 when the ticket is created, and the server records the
            // description as the comment body.
            var result = await new ZendeskServices.Zendesk().CreateZendeskTicket("Help", "Balance looks wrong", "Pat Parent", "pat@example.com", PlatformType.ANDROID, "10", "1.0");
            Assert.Equal(201, result.Item1);
            Assert.Equal("Balance looks wrong", (string)server.Tickets.Last()["comment"]["body"]);
            // An empty description makes the call throw HttpRequestException.
            await Assert.ThrowsAsync<HttpRequestException>(() => new ZendeskServices.Zendesk().CreateZendeskTicket("Help", "", "Pat", "pat@example.com", PlatformType.ANDROID, "10", "1.0"));
        }

        [Fact]
        public async Task The_probe_reaches_the_server_through_the_proxy()
        {
            // The probe reports the first host as reachable and unknown.example as unreachable,
            // each within 2500 ms.
            Assert.True(await CrossConnectivity.Current.IsRemoteReachable("google.com", 80, 2500));
            Assert.False(await CrossConnectivity.Current.IsRemoteReachable("unknown.example", 80, 2500));
        }
    }
}
