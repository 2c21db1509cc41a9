using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Cirrious.CrossCore;
using Plugin.Connectivity;
using Talsalor.Services;

namespace Talsalor.Tests
{
    /// <summary>
    /// Starts the app as its launcher does, on the device stand-in, against the server stand-in reached through its proxy.
    /// </summary>
    public static class TestApp
    {
        static readonly object gate = new object();
        static TalsalorServer.Server server;
        static Device.Device device;

        public static TalsalorServer.Server Server
        {
            get
            {
                lock (gate)
                {
                    if (server == null)
                    {
                        server = TalsalorServer.Server.Start(0, Path.Combine(AppContext.BaseDirectory, "seed.json"));
                        Reachable(true);
                    }
                    return server;
                }
            }
        }

        /// <summary>Points the app's network at the server, or at a port where nothing answers.</summary>
        public static void Reachable(bool reachable)
        {
            HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + (reachable ? server.ProxyPort : FreePort()), true);
        }

        /// <summary>Boots the app once, for tests that only need it set up.</summary>
        public static void Boot()
        {
            lock (gate)
                if (device == null)
                    Start();
        }

        /// <summary>A new start of the app: on a new device (empty data folder) or on the last one.</summary>
        public static Device.Device Start(bool newDevice = true, bool connected = true)
        {
            lock (gate)
            {
                _ = Server;
                if (newDevice)
                    Environment.SetEnvironmentVariable("TALSALOR_DATA", Path.Combine(Path.GetTempPath(), "talsalor-tests-" + Guid.NewGuid().ToString("N")));
                ((ConnectivityImplementation)CrossConnectivity.Current).SetConnected(connected);
                var booted = device != null;
                device?.Dispose();
                device = new Device.Device();
                // The process outlives a device: its config service downloads the config again into the new data folder,
                // which the new device waits for.
                if (newDevice && booted)
                    Mvx.Resolve<IConfigService>().DeserializeYAML();
                LastScreen = device.Boot();
                return device;
            }
        }

        public static string LastScreen { get; private set; }

        /// <summary>Runs typed commands in turn and returns the last screen.</summary>
        public static string Run(this Device.Device device, params string[] commands)
        {
            var screen = LastScreen;
            foreach (var c in commands.Length == 0 ? new[] { "" } : commands)
                screen = device.Run(c);
            return LastScreen = screen;
        }

        /// <summary>A fresh device through the walkthrough, signed in as the seeded parent, on the account home.</summary>
        public static Device.Device SignedIn()
        {
            var d = Start();
            d.Run("tap button_action_skip", "tap signInButton", "type emailText pat@example.com", "type passwordText secret1", "tap loginButton");
            return d;
        }

        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
