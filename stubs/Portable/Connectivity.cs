// Stand-in for Xam.Plugin.Connectivity: the device's network state and a real reachability probe (see README).
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public interface IConnectivity
    {
        bool IsConnected { get; }
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
        event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly ConnectivityImplementation current = new ConnectivityImplementation();

        public static IConnectivity Current
        {
            get { return current; }
        }
    }

    /// <summary>The device stand-in flips the network switch through SetConnected.</summary>
    public class ConnectivityImplementation : IConnectivity
    {
        bool connected = true;
        IWebProxy online;

        /// <summary>
        /// Starts true and changes only through SetConnected. The real plugin reads the device's
        /// network state, and it has no SetConnected.
        /// </summary>
        public bool IsConnected
        {
            get { return connected; }
        }

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        /// <summary>Without network the app's requests fail: they go to a proxy where nothing answers until it is back.</summary>
        public void SetConnected(bool value)
        {
            // Binds a listener to a free loopback port and stops it, so the port just handed out
            // has nothing listening on it. HttpClient.DefaultProxy is process-wide, so every
            // HttpClient that uses the default proxy fails to connect until the value turns true
            // again and the saved proxy is put back.
            if (connected && !value)
            {
                online = HttpClient.DefaultProxy;
                var nowhere = new TcpListener(IPAddress.Loopback, 0);
                nowhere.Start();
                HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)nowhere.LocalEndpoint).Port, true);
                nowhere.Stop();
            }
            else if (!connected && value)
                HttpClient.DefaultProxy = online;
            connected = value;
            var handler = ConnectivityChanged;
            if (handler != null)
                handler(this, new ConnectivityChangedEventArgs { IsConnected = value });
        }

        /// <summary>Really connects: through the HTTP proxy (CONNECT) when one is set, else directly.</summary>
        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (!connected)
                return false;
            var probe = new { Host = host, Port = port };
            probes.Write("Probe.Start", probe);
            try
            {
                return await Probe(host, port, msTimeout);
            }
            finally
            {
                probes.Write("Probe.Stop", probe);
            }
        }

        /// <summary>Probes under way are told here, as HttpClient tells of its requests.</summary>
        static readonly DiagnosticListener probes = new DiagnosticListener("Plugin.Connectivity");

        async Task<bool> Probe(string host, int port, int msTimeout)
        {
            var target = new Uri("http://" + host + ":" + port);
            var proxy = HttpClient.DefaultProxy.IsBypassed(target) ? null : HttpClient.DefaultProxy.GetProxy(target);
            using (var cts = new CancellationTokenSource(msTimeout))
            using (var client = new TcpClient())
            {
                try
                {
                    if (proxy == null)
                    {
                        await client.ConnectAsync(host, port, cts.Token);
                        return true;
                    }
                    await client.ConnectAsync(proxy.Host, proxy.Port, cts.Token);
                    var stream = client.GetStream();
                    var request = System.Text.Encoding.ASCII.GetBytes("CONNECT " + host + ":" + port + " HTTP/1.1\r\nHost: " + host + ":" + port + "\r\n\r\n");
                    await stream.WriteAsync(request, cts.Token);
                    var buffer = new byte[64];
                    var read = await stream.ReadAsync(buffer, cts.Token);
                    var status = System.Text.Encoding.ASCII.GetString(buffer, 0, read);
                    return status.StartsWith("HTTP/1.1 200") || status.StartsWith("HTTP/1.0 200");
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
