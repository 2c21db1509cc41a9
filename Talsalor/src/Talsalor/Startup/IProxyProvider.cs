using System.Net;

namespace Talsalor.Startup
{
    public interface IProxyProvider
    {
        /// <summary>
        /// Proxy for outgoing HTTP requests, platform-provided.
        /// </summary>
        IWebProxy Proxy { get; }
    }
}
