/*
 * Outcome of a sign-in: success flag, optional message and HTTP status, settable only inside this
 * class.
 */
using System;
using System.Net;
using com.talsalor.http;

namespace Talsalor.client.http
{
    public class SignInResult
    {
        public SignInResult(bool successful)
        {
            Successful = successful;
            Message = null;
            // Without a server reply, success maps to 200 OK and failure to 300 MultipleChoices.
            StatusCode = successful ? HttpStatusCode.OK : HttpStatusCode.MultipleChoices;
        }

        public SignInResult(bool successful, Tuple<int, string> result)
        {
            Successful = successful;
            Message = result.Item2;
            // Item1 is cast straight to the status, so a tuple (401, "x") gives Unauthorized with
            // message "x".
            StatusCode = (HttpStatusCode) result.Item1;
        }

        public bool Successful { get; private set; }
        public string Message { get; private set; }
        public HttpStatusCode StatusCode { get; private set; }
    }
}
