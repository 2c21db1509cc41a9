/*
 * Wraps the REST API. Every call builds a path under BasePath, sends it through the one
 * TalsalorHttpClient made in the constructor and turns the JSON reply into model objects.
 * Credentials are passed on each call and are not stored, except that a successful authenticate
 * keeps them in Session, whose SdkSessionImpl reuses this service's client. PerformSignIn chains
 * authenticate and getAccount and copies the result into AccountInfo. Non-2xx replies never come
 * back as values, because TalsalorHttpClient throws them, and most methods let those exceptions
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Net.Http;
using com.talsalor.model;
using Newtonsoft.Json;
using System.Threading;
using Talsalor;
using Talsalor.http;
using Talsalor.Services;
using Acr.Settings;
using Cirrious.CrossCore;
using Talsalor.ViewModels;

namespace com.talsalor.http
{
    public class SdkService : ISdkService
    {
        const string k_productionHost = "https://api.kidwallet.example";
        const string k_stagingHost = "http://staging.api.kidwallet.example";
        const string k_integrationHost = "https://integ.api.kidwallet.example";
        const string k_authPath = "/app";

        TalsalorHttpClient myClient;

        Acr.Settings.ISettings settings;
    
        /// <summary>
        /// proxyProvider is optional; when it is null, the client sends requests without a proxy.
        /// </summary>
        public SdkService(IKey key, ISettings settings, Talsalor.Startup.IProxyProvider proxyProvider = null)
        {
            this.settings = settings;

            myClient = new TalsalorHttpClient(Host, key.SecretKeyID, key.SecretKey, proxyProvider);
        }

        public string BasePath
        {
            get { return k_authPath; }
        }

        public TalsalorHttpClient Client
        {
            get { return myClient; }
        }

        /// <summary>
        /// Read once, in the constructor, so the client keeps the host it was built with.
        /// </summary>
        private string Host
        {
            get 
            {             
                return k_productionHost;
            }
        }

        public async Task<Tuple<int, string>> authenticate(string email, string password)
        {
            try
            {
                // Get throws on any non-2xx reply (a 401 becomes an invalid-credentials
                // HttpRequestException), so only 2xx codes reach this line, and Session is set
                // only for exactly 200.
                var result = await Client.Get(BasePath + "/login", email, password);
                if (result.Item1 == 200)
                {
                    Session = new SdkSessionImpl(this, email, password);
                }
                return result;
            }
            catch 
            {
                throw;
            }
        }

        public async Task<Account> createAccount(Parent parent, Child child, Limit limit)
        {
            // Sends parent, child and limit as one JSON object without credentials, and reads the
            // reply body as the new Account.
            var result = await Client.Post(BasePath + "/accounts", JsonConvert.SerializeObject(new { parent = parent, child = child, limit = limit }));
            try
            {
                return JsonConvert.DeserializeObject<Account>(result.Item2);
            }
            catch
            {
                throw;
            }
            
        }

        private static AutoResetEvent opsAreDone = new AutoResetEvent(false);

        public async Task<Account> getAccount(string email, string password)
        {
            try
            {
                Tuple<int, string> result = await Client.Get(BasePath + "/accounts", email, password);
                return JsonConvert.DeserializeObject<Account>(result.Item2);
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public async Task<Tuple<Parent, Child, Limit>> getAccount(string email, string password, Guid parentId, Guid childId, Guid limitId)
        {
            // Makes two requests in sequence. The account supplies Parent and Child, the limit is
            // fetched separately by its ids, and account.Limit is not part of the result.
            var account = await getAccount(email, password);
            var limit = JsonConvert.DeserializeObject<Limit>((await Client.Get(BasePath + "/parent/" + parentId.ToString() +
                "/child/" + childId.ToString() + "/limit/" + limitId.ToString(), email, password)).Item2);
            return new Tuple<Parent, Child, Limit>(account.Parent, account.Child, limit);
        }

        public async Task<Limit> updateLimit(string email, string password,
            Guid parentId, Guid childId, Guid limitId, Limit limit)
        {
            // The serialized limit is the POST body, and the reply body is read back as the
            // server's Limit.
            Tuple<int, string> result = await Client.Post(BasePath + "/parent/" + parentId.ToString() +
                "/child/" + childId.ToString() + "/limit/" + limitId.ToString(), JsonConvert.SerializeObject(limit),
                email, password);
            try
            {
                return JsonConvert.DeserializeObject<Limit>(result.Item2);
            }
            catch
            {
                throw;
            }
        }

        public async Task<Tuple<int, string>> resetPassword(string email)
        {
            try
            {
                // Sent without credentials; the raw status and body go back to the caller.
                return await Client.Post(BasePath + "/resetPassword", JsonConvert.SerializeObject(new
                {
                    email = email
                }));
            }
            catch
            {
                throw;
            }
        }

        public async Task<bool> emailExists(string email)
        {
            try
            {
                var result = await this.Client.Post(BasePath + "/parent", JsonConvert.SerializeObject(new
                {
                    email = email
                }));

                // Post throws HttpStatusCodeException on 404 and HttpRequestException on other
                // failures, so false is reached only for a 2xx code other than 200.
                if (result.Item1 == 200)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                throw;
            }
        }

        public async Task<Tuple<int, string>> submitVote(string email, string password, 
            List<Talsalor.Services.Candidate> candidates, Guid parentId)
        {
            // Builds the JSON array by hand from the ids of candidates whose HasVoted is set. For
            // example, a voted, b did not and c voted gives ["a","c"]; if nobody voted the result
            // is [].
            string candidateIds = "[";

            for (int i = 0; i < candidates.Count; i++)
            {
                if (candidates[i].HasVoted)
                {
                    candidateIds += "\"" + candidates[i].Id +"\",";
                }
            }

            // A length above 1 means at least one id was added, so there is a trailing comma to
            // drop.
            if (candidateIds.Length > 1)
            {    
                //trim off comma
                candidateIds = candidateIds.Substring(0, candidateIds.Length - 1);
            }

            candidateIds += "]";

            try
            {
                return await Client.Post(BasePath + "/parent/" + parentId.ToString() + "/gameVote", candidateIds,
email, password);
            }
            catch
            {
                throw;
            }
        }
        

        public async Task<Talsalor.client.http.SignInResult> PerformSignIn(string email, string password)
        {
            try
            {
                // An exception from either request is caught below and reported as code 500 with
                // its message, so a wrong password yields (500, Invalid Username / Password).
                var result = await authenticate(email, password);

                if (result.Item1 == 200)
                {
                    var account = await getAccount(email, password);
                    // Copies the account parts, the password, the email and the retrieval time
                    // into the static AccountInfo.
                    AccountInfo.Parent = account.Parent;
                    AccountInfo.Child = account.Child;
                    AccountInfo.Limit = account.Limit;
                    AccountInfo.Retrieved = DateTime.Now;
                    AccountInfo.Password = password;
                    AccountInfo.Email = email;

                    return new Talsalor.client.http.SignInResult(true);
                }

                return new Talsalor.client.http.SignInResult(false, result);
            }
            catch (Exception e)
            {
                return new Talsalor.client.http.SignInResult(false, new Tuple<int, string>(500, e.Message));
            }
        }

        /// <summary>
        /// Null until authenticate gets a 200; each later success replaces it with a new session
        /// for the credentials used.
        /// </summary>
        public SdkSession Session { get; private set; }

        /// <summary>
        /// A session bound to one email and password; its requests go through the owning service's
        /// client and BasePath via impl.
        /// </summary>
        public class SdkSessionImpl : SdkSession
        {
            internal SdkSessionImpl(ISdkService impl, string email, string password)
                : base(impl, email, password)
            {
                logger = Cirrious.CrossCore.Mvx.Resolve<ILoggerService>();
            }

            public override async Task<Limit> getLimit(Guid parentId, Guid childId, Guid limitId)
            {
                try
                {
                    Tuple<int, string> result = await impl.Client.Get(impl.BasePath + "/parent/" +
                        parentId.ToString() + "/child/" + childId.ToString() + "/limit/" + limitId.ToString(), email, password);
                    return JsonConvert.DeserializeObject<Limit>(result.Item2);
                }
                catch
                {
                    throw;
                }
            }

            /// <summary>
            /// Unlike getLimit, this method logs any failure here, including a bad reply or a JSON
            /// error, and returns an empty list instead of throwing.
            /// </summary>
            public override async Task<List<Talsalor.ViewModels.Transaction>> getTransactionHistory(Guid parentId, Guid childId)
            {
                try
                {
                    string api = impl.BasePath + "/parent/" +
                        parentId.ToString() + "/child/" + childId.ToString() + "/txnHistory";

                    Tuple<int, string> result = await impl.Client.Get(api,
                        email, password);
                    return JsonConvert.DeserializeObject<List<Talsalor.ViewModels.Transaction>>(result.Item2);
                }
                catch (Exception e)
                {
                    logger.Error(e.Message, e);
                    return new List<Talsalor.ViewModels.Transaction>();
                }
            }
        }
    }
}
