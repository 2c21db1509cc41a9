/*
 * An HttpRequestException that always carries a status code and passes no inner exception to the
 * base.
 */
using System.Net;
using System.Net.Http;

namespace Talsalor
{
    public class HttpStatusCodeException : HttpRequestException
    {
        public HttpStatusCodeException(HttpStatusCode statusCode, string message)
            : base(message, null, statusCode)
        {
        }
    }
}
