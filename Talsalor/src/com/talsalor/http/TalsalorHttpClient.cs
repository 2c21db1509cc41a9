/*
 * Sends signed JSON requests to the API host and returns (status code, body) tuples. Get and Post
 * follow the same steps: build the URI, add optional credential headers, add the fixed X-Kg
 * headers, then sign and set Authorization last, so the signature covers exactly the headers
 * present at that moment. Each call creates a new HttpClient, routed through a proxy when a
 * provider was given. Failed statuses are thrown as exceptions, so a returned tuple always holds a
 * 2xx code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using com.talsalor.http.signature;
using com.talsalor.utils;
using Talsalor;
using Cirrious.CrossCore;
using Talsalor.Services;
using static Talsalor.Services.LoggerService;

namespace com.talsalor.http
{
    public class TalsalorHttpClient
    {
        public const string CONTENT_TYPE = "application/json";

        string Host, SecretKeyID, SecretKey;

        /// <summary>
        /// Completes the Credential value in the Authorization header, including its closing quote.
        /// Its three segments must match Signature's REGION, SERVICE and SIGNATURE_TYPE, which
        /// build the credential scope that gets signed.
        /// </summary>
        public readonly string CREDENTIAL_SUFFIX = "/default/sdk/kg_request\"";

        ILoggerService logger;

        Talsalor.Startup.IProxyProvider proxyProvider;

        public TalsalorHttpClient(string host, string secretKeyID, string secretKey, Talsalor.Startup.IProxyProvider proxyProvider = null)
        {
            Host = host;
            SecretKeyID = secretKeyID;
            SecretKey = secretKey;
            this.proxyProvider = proxyProvider;

            // Resolved at construction, so ILoggerService must already be registered when this
            // client is created.
            logger = Mvx.Resolve<ILoggerService>();
        }

        public async Task<Tuple<int, string>> Get(string apiStr, string email, string password)
        {
            // Plain string joining, so apiStr supplies the leading slash, as in the host plus
            // /app/login.
            var uri = new Uri(Host + apiStr);
            var client = CreateClient();
            var message = new HttpRequestMessage(HttpMethod.Get, uri);

            // Both values must be non-empty for either header to be sent; otherwise the request
            // carries no user credentials.
            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
            {
                message.Headers.Add("X-Kg-Username", email);
                try
                {
                    // The password is sent as URL-safe base64 without padding, as built by
                    // ToBase64.
                    message.Headers.Add("X-Kg-Password", ToBase64(password));

                }
                catch (Exception e)
                {

                    throw;
                }
            }

            foreach (var header in buildDefaultHeaders())
            {
                message.Headers.Add(header.Item1, header.Item2);
            }

            // Must stay after all headers are added, because the signature lists and hashes the
            // headers on the message at this point. Authorization is not present yet, so it is not
            // signed.
            message.Headers.Authorization = buildAuthHeader(message);

            var response = await client.SendAsync(message);
            string res = await response.Content.ReadAsStringAsync();

            // An empty body is replaced by the reason phrase, so callers always receive some text.
            if (string.IsNullOrEmpty(res))
            {
                res = response.ReasonPhrase;
            }

            if (!response.IsSuccessStatusCode)
            {
                // Only 401 and 503 get their own messages; any other failure reports its numeric
                // code and reason phrase.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.Unauthorized: throw new HttpRequestException("Invalid Username / Password");
                    case HttpStatusCode.ServiceUnavailable: throw new HttpRequestException("Cannot contact server");
                }

                throw new HttpRequestException("Status Code: " + (int)response.StatusCode + " - " + response.ReasonPhrase);
            }

            return new Tuple<int, string>((int)response.StatusCode, res);
        }

        private static readonly char[] padding = { '=' };

                public async Task<Tuple<int, string>> Post(string apiStr, string jsonContent, string email = null, string password = null)
        {
            var uri = new Uri(Host + apiStr);
            var client = CreateClient();
            var message = new HttpRequestMessage(HttpMethod.Post, uri);

            // The JSON is encoded to UTF-8 bytes and decoded back before wrapping, which gives the
            // same text.
            var bytes = Encoding.UTF8.GetBytes(jsonContent);

            message.Content = new StringContent(Encoding.UTF8.GetString(bytes, 0, bytes.Length), Encoding.UTF8, CONTENT_TYPE);
            // Replaces the content type that StringContent sets, which carries a charset
            // parameter, with bare application/json; this value is the one signed as content-type.
            message.Content.Headers.ContentType = new MediaTypeHeaderValue(CONTENT_TYPE);

            if (!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password))
            {
                message.Headers.Add("X-Kg-Username", email);
                try
                {
                    message.Headers.Add("X-Kg-Password", ToBase64(password));
                }
                catch (Exception e)
                {
                    throw;
                }
            }

            foreach (var header in buildDefaultHeaders())
            {
                message.Headers.Add(header.Item1, header.Item2);
            }

            message.Headers.Authorization = buildAuthHeader(message);

            var response = await client.SendAsync(message);

            string res = await response.Content.ReadAsStringAsync();
            
            if (string.IsNullOrEmpty(res))
            {
                res = response.ReasonPhrase;
            }

            if (!response.IsSuccessStatusCode)
            {
                // Unlike Get, Post turns a 404 into HttpStatusCodeException, and a 401 falls into
                // the generic status message.
                switch (response.StatusCode)
                {
                    case HttpStatusCode.NotFound: throw new HttpStatusCodeException(HttpStatusCode.NotFound, response.ReasonPhrase);
                        default: throw new HttpRequestException("Status Code: " + (int)response.StatusCode + " - " + response.ReasonPhrase);
                }
            }

            return new Tuple<int, string>((int)response.StatusCode, res);
        }

        HttpClient CreateClient()
        {
            if (proxyProvider != null)
            {
                // A new handler and client are created on every call; with a provider, all traffic
                // goes through its proxy.
                return new HttpClient(new HttpClientHandler()
                {
                    Proxy = proxyProvider.Proxy,
                    UseProxy = true
                });
            }

            return new HttpClient();
        }

        private string ToBase64(string src)
        {
            // Standard base64 with the trailing = removed, + changed to - and / changed to _. For
            // example, abcd becomes YWJjZA== and then YWJjZA.
            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(src)).TrimEnd(padding).Replace('+', '-').Replace('/', '_');
        }

        Tuple<string, string>[] buildDefaultHeaders()
        {
            // The signer reads X-Kg-Date back for key derivation and for the string to sign, so it
            // must be on the message before signing.
            return new List<Tuple<string, string>>()
            {
                new Tuple<string, string>("X-Kg-Date", DateHelper.NowISO8601()),
                new Tuple<string, string>("X-Kg-ApiVersion", "1.0"),
                new Tuple<string, string>("X-Kg-Platform", "TALSALOR_APP"),
            }.ToArray();
        }

        /// <summary>
        /// Joins the Credential, SignedHeaders and Signature parts with commas under the
        /// KG-HMAC-SHA256 scheme.
        /// </summary>
        AuthenticationHeaderValue buildAuthHeader(HttpRequestMessage request)
        {
            SignatureEncoder encoder = new SignatureEncoder();
            string shortDate = encoder.getShortDate(DateHelper.NowISO8601());
            string signedHeaders = "SignedHeaders=\"" + encoder.getSignedHeaders(request) + "\"";
            string signature = "Signature=\"" +  encoder.getSignature(SecretKey, request) + "\"";
            string credentials = "Credential=\"" + SecretKeyID + "/" + shortDate + CREDENTIAL_SUFFIX;
            string authString = credentials + ", " +  signedHeaders + ", " + signature;
            return new AuthenticationHeaderValue(SignatureEncoder.AUTH_SCHEME, authString);
        }
    }
}
