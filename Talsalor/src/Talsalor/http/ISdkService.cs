/*
 * Contract for the client's server calls: authentication, account creation and lookup, limit
 * updates, password resets, email checks, vote submission and sign-in, all asynchronous, plus
 * access to the session, HTTP client and base path.
 */
using System;
using System.Threading.Tasks;
using com.talsalor.http;
using com.talsalor.model;
using Talsalor.client.http;
using Talsalor.Services;

namespace Talsalor.http
{
    public interface ISdkService
    {
        Task<Tuple<int, string>> authenticate(string email, string password);
		Task<Account> createAccount(Parent parent, Child child, Limit limit);
        /// <summary>
        /// Overload that takes the parent, child and limit ids and returns the three records
        /// together as a tuple.
        /// </summary>
        Task<Tuple<Parent, Child, Limit>> getAccount(string email, string password, Guid parentId, Guid childId, Guid limitId);
		Task<Account> getAccount(string email, string password);
        Task<Limit> updateLimit(string email, string password, Guid parentId, Guid childId, Guid limitId, Limit limit);
        Task<Tuple<int, string>> resetPassword(string email);
        Task<bool> emailExists(string email);
        Task<Tuple<int, string>> submitVote(string email, string password, System.Collections.Generic.List<Candidate> candidates, Guid parentId);
        Task<SignInResult> PerformSignIn(string email, string password);

        SdkSession Session { get; }
        TalsalorHttpClient Client { get; }
        string BasePath { get; }
    }
}
