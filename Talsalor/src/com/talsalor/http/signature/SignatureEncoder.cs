/*
 * Signs an outgoing request. getSignature derives the signing key through the base-class chain and
 * builds the string to sign from ALGORITHM, the X-Kg-Date value, the credential scope and the hex
 * SHA-256 of the canonical request. It returns the hex HMAC of that string. Header order comes
 * from sortHeaders for both the canonical headers and the signed-header list, so the two agree as
 * long as the message is not changed between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using com.talsalor.utils;

namespace com.talsalor.http.signature
{
    class SignatureEncoder : Signature
    {
        public string getSignature(string secretKey, HttpRequestMessage request)
        {
            string signature = "";
            try
            {
                byte[] keyDate = getKeyDate(secretKey, request);
                byte[] keyRegion = getKeyRegion(keyDate);
                byte[] keyService = getKeyService(keyRegion);
                byte[] signingKey = getSigningKey(keyService);
                
                string stringToSign = getStringToSign(request);
                signature = HexHelper.GetHexString(BouncyCastleHelper.GetHMAC256Digest(signingKey, Encoding.UTF8.GetBytes(stringToSign)));
            }
            catch
            {
                throw;
            }
            return signature;
        }

        protected string getCanonicalHeaders(HttpRequestMessage request)
        {
            // Writes each header as its lowercase name, a colon and its first value trimmed, with
            // LF between entries. Values are looked up in the request headers first, then in the
            // content headers such as Content-Type.
            string[] headerListArray = sortHeaders(request);
            StringBuilder retval = new StringBuilder();
            for (int i = 0; i < headerListArray.Length; ++i)
            {
                string headerName = headerListArray[i].ToLower();
                IEnumerable <string> values;
                request.Headers.TryGetValues(headerListArray[i], out values);
                if (values == null)
                {
                    request.Content.Headers.TryGetValues(headerListArray[i], out values);
                }
                
                if (values != null)
                {
                    string headerValue = values.FirstOrDefault().Trim();
                    retval.Append(headerName + ":" + headerValue);
                    if (i + 1 < headerListArray.Length)
                    {
                        retval.Append(LF);
                    }
                }
            }

            return retval.ToString();
        }

        public string getSignedHeaders(HttpRequestMessage request)
        {
            // For a POST with credentials this gives
            // content-type;x-kg-apiversion;x-kg-date;x-kg-password;x-kg-platform;x-kg-username.
            string[] headerListArray = sortHeaders(request);
            StringBuilder retval = new StringBuilder();
            for (int i = 0; i < headerListArray.Length; ++i)
            {
                retval.Append(headerListArray[i].ToLower());
                if (i + 1 < headerListArray.Length)
                {
                    retval.Append(';');
                }
            }
            return retval.ToString();
        }

        protected string[] sortHeaders(HttpRequestMessage request)
        {
            List<string> headerList = new List<string>();
            
            foreach (var header in request.Headers)
            {
                headerList.Add(header.Key);
            }

            if (request.Content != null)
            {
                foreach (var header in request.Content.Headers)
                {
                    headerList.Add(header.Key);
                }
            }

						// Sorts the original-case names with the default culture-aware string
						// comparer before callers lowercase them.
						headerList.Sort();
            return headerList.ToArray();
        }

        protected string getCanonicalRequest(HttpRequestMessage request)
        {
            // Lines are joined with LF, and the payload hash is taken by blocking on its task.
            return getHttpRequestMethod(request) + LF
               + getCanonicalURI(request) + LF
               + getCanonicalQueryString(request) + LF
               + getCanonicalHeaders(request) + LF
               + getSignedHeaders(request) + LF
               + getHashedPayload(request).Result;
        }

        protected string getHashedCononicalRequest(HttpRequestMessage request)
        {
            string hashedCanonicalRequest = string.Empty;
            try
            {
                hashedCanonicalRequest = HexHelper.GetHexString(BouncyCastleHelper.GetSHA256Digest(Encoding.UTF8.GetBytes(getCanonicalRequest(request))));
            }
            catch
            {
                throw;
            }
            return hashedCanonicalRequest ;
        }

        protected string getStringToSign(HttpRequestMessage request)
        {
            // The same X-Kg-Date value drives the key derivation, so the key and the string to
            // sign use one date.
            string requestDate = getRequestDate(request);

            return ALGORITHM + LF
                + requestDate + LF
                + getCredentialScope(requestDate) + LF
                + getHashedCononicalRequest(request);
        }
    }
}
