/*
 * Counterpart to SignatureEncoder that takes an explicit header list. getCanonicalRequest joins
 * the method, path, query, canonical headers, signed headers and payload hash with LF, blocking on
 * the payload-hash task. Every other member throws an Exception with the message Unsupported
 * Operation.
 */
using System;
using System.Net.Http;

namespace com.talsalor.http.signature
{
    class SignatureDecoder : Signature
    {
        public string getSignature(string secretKey, string[] headerList, HttpRequestMessage request)
        {
            throw new Exception("Unsupported Operation");
        }

        protected string getCanonicalHeaders(string[] headerList, HttpRequestMessage request)
        {
            throw new Exception("Unsupported Operation");
        }

        protected string getSignedHeaders(string[] headerList)
        {
            throw new Exception("Unsupported Operation");
        }

        protected string getCanonicalRequest(string[] headerList, HttpRequestMessage request)
        {
            // The part order must match SignatureEncoder.getCanonicalRequest for both sides to
            // produce the same text.
            return getHttpRequestMethod(request) + LF
               + getCanonicalURI(request) + LF
               + getCanonicalQueryString(request) + LF
               + getCanonicalHeaders(headerList, request) + LF
               + getSignedHeaders(headerList) + LF
               + getHashedPayload(request).Result;
        }

        protected string getHashedCanonicalRequest(string[] headerList, HttpRequestMessage request)
        {
            throw new Exception("Unsupported Operation");
        }

        protected string getStringToSign(string[] headerList, HttpResponseMessage response)
        {
            throw new Exception("Unsupported Operation");
        }
    }
}
