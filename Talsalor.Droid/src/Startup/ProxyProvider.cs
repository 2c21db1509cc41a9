/*
 * Builds a web proxy from the http.proxyHost and http.proxyPort system properties, with -1 for an
 * unset port. It returns a plain WebProxy when no host is set.
 */
using System.Net;
using Java.Lang;
using Talsalor.Startup;

namespace Talsalor.Droid.Startup
{
	internal class ProxyProvider : IProxyProvider
	{
		#region IProxyProvider implementation

		public IWebProxy Proxy
		{
			get
			{
				var proxyHost = JavaSystem.GetProperty("http.proxyHost");
				var proxyPort = JavaSystem.GetProperty("http.proxyPort") ?? "-1";
				var port = int.Parse(proxyPort);

				if(string.IsNullOrEmpty(proxyHost))
				{
					return new WebProxy();
				}

				return new WebProxy(proxyHost, port);
			}
		}

		#endregion
	}
}
