/*
 * Checks a candidate's vote command through its view model and the converters that the bindings
 * use to format money, dates and amounts. The vote test signs in first so that AccountInfo holds
 * the e-mail, password and parent id that submitVote needs.
 */
using System;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore;
using Talsalor.Converters;
using Talsalor.Services;
using Talsalor.ViewModels;
using Xunit;

namespace Talsalor.Tests
{
    [Collection("app")]
    public class ValueAndVoteTests
    {
        [Fact]
        public void A_candidate_is_voted_once_and_only_voted_ids_are_sent()
        {
            var d = TestApp.SignedIn();
            var candidates = new[] { new Candidate { Id = "com.example.game1" }, new Candidate { Id = "com.example.game2" } };
            var vm = Mvx.IocConstruct<CandidateViewModel>();
            vm.Init(candidates[0], 2, 0);
            var changes = 0;
            vm.PropertyChanged += (s, e) => changes++;
            vm.VoteCommand.Execute(null);
            // A second vote on the same candidate raises no further change, so changes stays at 1.
            vm.VoteCommand.Execute(null);
            d.Run();
            Assert.True(vm.Has_Voted);
            Assert.Equal(1, changes);
            // The vote marks candidates[0] itself, so submitting the whole array sends only that
            // id.
            Mvx.Resolve<Talsalor.http.ISdkService>().submitVote(AccountInfo.Email, AccountInfo.Password, candidates.ToList(), AccountInfo.Parent.Id).Wait();
            Assert.Equal(new[] { "com.example.game1" }, TestApp.Server.Votes.Last().GameIds);
        }

        [Fact]
        public void Converters_format_money_dates_and_amounts_as_the_bindings_use_them()
        {
            var us = new CultureInfo("en-US");
            Assert.Equal("$5.00", new MoneyConverter().Convert(5, typeof(string), null, us));
            // A culture given to the constructor overrides the culture argument. Non-breaking and
            // narrow spaces are replaced because platforms differ in which space separates the
            // euro sign.
            Assert.Equal("5,00 €", new MoneyConverter(new CultureInfo("fr-FR")).Convert(5.0, typeof(string), null, us).ToString().Replace('\u00a0', ' ').Replace('\u202f', ' '));
            var date = new DateTime(2015, 3, 4);
            Assert.Equal("3/4/2015", new ShortDateConverter().Convert(date, typeof(string), null, us));
            // Format is used to parse the text back into a DateTime.
            Assert.Equal(date, new ShortDateConverter { Format = "yyyy-MM-dd" }.ConvertBack("2015-03-04", typeof(DateTime), null, us));
            Assert.Equal("Total: 7", new StringFormatConverter("Total: {0}").Convert(7, typeof(string), null, us));
            var intToString = new IntToStringConverter();
            Assert.Equal("25", intToString.Convert(25, typeof(string), null, us));
            // null becomes an empty string, and an empty or non-numeric string converts back to
            // null rather than throwing.
            Assert.Equal("", intToString.Convert(null, typeof(string), null, us));
            Assert.Equal(25, intToString.ConvertBack("25", typeof(int?), null, us));
            Assert.Null(intToString.ConvertBack("", typeof(int?), null, us));
            Assert.Null(intToString.ConvertBack("2x", typeof(int?), null, us));
        }
    }
}
