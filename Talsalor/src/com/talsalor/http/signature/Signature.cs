/*
 * Shared base for request signing. It fixes the scheme constants and derives a signing key from
 * the secret key in four chained HMAC-SHA256 steps over the request's short date, REGION, SERVICE
 * and SIGNATURE_TYPE. It also produces the canonical pieces of a request: the upper-case method,
 * the path, a sorted query string and a hex SHA-256 of the POST body. Key derivation and the
 * credential scope depend on the X-Kg-Date header, so that header must be set before signing. Most
 * helpers catch exceptions and return an empty array or string instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Talsalor.Services;
using com.talsalor.utils;

namespace com.talsalor.http.signature
{
    class Signature
    {
        public const string REGION          = "default";
        public const string SERVICE         = "sdk";
        public const string SIGNATURE_TYPE  = "kg_request";
        public const string ALGORITHM       = "KG-HMAC-SHA256";
        public const string AUTH_SCHEME     = "KG-HMAC-SHA256";
        public const string KG_DATE_HDR     = "X-Kg-Date";
        /// <summary>
        /// Separates the lines of the canonical request and of the string to sign.
        /// </summary>
        public const char LF            = '\n';

        protected string getRequestDate(HttpRequestMessage request)
        {

            IEnumerable<string> values;
            // Returns the first X-Kg-Date value, or an empty string when the header is absent.
            if (request.Headers.TryGetValues(KG_DATE_HDR, out values))
            {
                return values.FirstOrDefault();
            }

            return string.Empty;
        }

        public string getShortDate(string date)
        {
            // Takes the first eight characters of the date string; a shorter string throws
            // ArgumentOutOfRangeException.
            return date.Substring(0, 8);
        }


        protected byte[] getKeyDate(string secretKey, HttpRequestMessage request)
        {
            byte[] keyDate = new byte[0];
            try
            { 
                // First link of the chain, using KG plus the secret key and the request's short
                // date. Any exception, such as a missing date header reaching Substring, leaves
                // the result an empty array.
                keyDate = BouncyCastleHelper.GetHMAC256Digest(Encoding.UTF8.GetBytes("KG" + secretKey), Encoding.UTF8.GetBytes(getShortDate(getRequestDate(request))));
    
            }
            catch (Exception x)
            {

            }
            return keyDate;
        }

        protected byte[] getKeyRegion(byte[] keyDate)
        {
            byte[] keyRegion = new byte[0];
            try
            {
                // Each step takes the previous step's output, so an empty array from one step
                // flows on to the next instead of stopping the chain.
                keyRegion = BouncyCastleHelper.GetHMAC256Digest(keyDate, Encoding.UTF8.GetBytes(REGION));
            }
            catch (Exception x)
            {

            }
            return keyRegion;
        }

        protected byte[] getKeyService(byte[] keyRegion)
        {
            byte[] keyService = new byte[0];
            try
            {
                keyService = BouncyCastleHelper.GetHMAC256Digest(keyRegion, Encoding.UTF8.GetBytes(SERVICE));
            }
            catch (Exception x)
            {

            }
            return keyService;
        }

        protected byte[] getSigningKey(byte[] keyService)
        {
            byte[] signingKey = new byte[0];
            try
            {
                signingKey = BouncyCastleHelper.GetHMAC256Digest(keyService, Encoding.UTF8.GetBytes(SIGNATURE_TYPE));
            }
            catch (Exception x)
            {

            }
            return signingKey;
        }

        protected string getCredentialScope(string date)
        {
            // Same segments as CREDENTIAL_SUFFIX in TalsalorHttpClient: the short date, then
            // default/sdk/kg_request.
            return getShortDate(date) + '/' + REGION + '/' + SERVICE + '/' + SIGNATURE_TYPE;
        }

        protected string getHttpRequestMethod(HttpRequestMessage request)
        {
            return request.Method.Method.ToUpper();
        }

        protected string getCanonicalQueryString(HttpRequestMessage request)
        {
            // Orders pairs by key and joins them as key=value with & between them. For example,
            // ?b=2&a=1 gives a=1&b=2, an empty value gives a=, and no query gives an empty string.
            if (!string.IsNullOrEmpty(request.RequestUri.Query))
            {
                IEnumerable<KeyValuePair<string, string>> queryParams = request.RequestUri.ParseQueryString();
                var queryVars = queryParams.OrderBy(x => x.Key);
                StringBuilder retval = new StringBuilder();
                foreach (var param in queryVars)
                {
                    retval.Append(param.Key);
                    retval.Append('=');
                    if (!string.IsNullOrEmpty(param.Value))
                    {
                        retval.Append(param.Value);
                    }
                    else
                    {
                        retval.Append(string.Empty);
                    }
                    // Leaves out the separator for the pair equal to the last sorted pair.
                    if (!param.Equals(queryVars.Last()))
                    {
                        retval.Append('&');
                    }
                }
                return retval.ToString();
            }
            return "";
        }

        protected string getCanonicalURI(HttpRequestMessage request)
        {
            // Path only, without host or query, so the host plus /app/login gives /app/login.
            return request.RequestUri.AbsolutePath;
        }

        protected async Task<string> getHashedPayload(HttpRequestMessage request)
        {
            string hashedPayload = "";
            try
            { 
                byte[] byteContent = new byte[0];
                // Only POST bodies are hashed, and other methods hash zero bytes. If reading the
                // body fails, the empty array is hashed; a later failure returns an empty string.
                if (request.Method == HttpMethod.Post)
                {
                    try
                    {
                        byteContent = await request.Content.ReadAsByteArrayAsync();
                    }
                    catch (Exception e)
                    {

                    }
                   
                }
                else
                {
                    byteContent = Encoding.UTF8.GetBytes("");
                }
                hashedPayload = HexHelper.GetHexString(BouncyCastleHelper.GetSHA256Digest(byteContent));
            }
            catch (Exception e)
            {

            }
            return hashedPayload;
        }

        protected IEnumerable<string> extractHeader(string headerName, HttpRequestMessage request)
        {
            return extractHeader(headerName, false, request);
        }

        /// <summary>
        /// Tries an exact lookup first, then a case-insensitive scan of the request headers. With
        /// required set, a missing header throws; otherwise null can be returned.
        /// </summary>
        protected IEnumerable<string> extractHeader(string headerName, bool required, HttpRequestMessage request)
        {
            IEnumerable<string> headerValues;
            if (request.Headers.TryGetValues(headerName, out headerValues))
            {
                return headerValues;
            }

            foreach (KeyValuePair<string, IEnumerable<string>> values in request.Headers)
            {
                IEnumerable<string> tempOutVal;
                if (values.Key.Equals(headerName, StringComparison.OrdinalIgnoreCase))
                {
                    if (request.Headers.TryGetValues(values.Key, out tempOutVal))
                    {
                        headerValues.Concat(tempOutVal);
                    }
                }
            }
            if (required && (headerValues == null || headerValues.Count() <= 0))
            {
                throw new Exception("Required header could not me found: " + headerName);
            }

            return headerValues;
        }
    }
}
