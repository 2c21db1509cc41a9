using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;
using Talsalor.Services;

namespace Talsalor.Tests
{
    /// <summary>Starts the core as the platform's setup does, once per test run, in a fresh data folder.</summary>
    public static class TestApp
    {
        static readonly object gate = new object();
        static bool booted;

        static TalsalorServer.Server server;

        /// <summary>The server stand-in, seeded, reached through the proxy as the app reaches it.</summary>
        public static TalsalorServer.Server Server
        {
            get
            {
                lock (gate)
                {
                    if (server == null)
                    {
                        server = TalsalorServer.Server.Start(0, Path.Combine(AppContext.BaseDirectory, "seed.json"));
                        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.ProxyPort, true);
                    }
                    return server;
                }
            }
        }

        public static void Boot()
        {
            lock (gate)
            {
                if (booted)
                    return;
                var data = Path.Combine(Path.GetTempPath(), "talsalor-tests-" + Guid.NewGuid().ToString("N"));
                Environment.SetEnvironmentVariable("TALSALOR_DATA", data);
                Mvx.RegisterSingleton<IMvxTrace>(new ConsoleTrace());
                Mvx.RegisterSingleton<ISettings>(Settings.Local);
                Mvx.RegisterSingleton<IEncryptionService>(new PlainText());
                Mvx.RegisterSingleton<IPlatformService>(new Platform());
                Cirrious.MvvmCross.Plugins.File.PluginLoader.Instance.EnsureLoaded();
                new App().Initialize();
                booted = true;
            }
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        class PlainText : IEncryptionService
        {
            public string Encrypt(string value) { return value; }
            public string Decrypt(string value) { return value; }
        }

        class Platform : IPlatformService
        {
            public SystemInfo SystemInfo { get { return new SystemInfo { Platform = PlatformType.ANDROID, PlatformVersion = "10", AppVersion = "1.0" }; } }
        }

        class ConsoleTrace : IMvxTrace
        {
            public void Trace(MvxTraceLevel level, string tag, Func<string> message) { Trace(level, tag, message()); }
            public void Trace(MvxTraceLevel level, string tag, string message) { }
            public void Trace(MvxTraceLevel level, string tag, string message, params object[] args) { }
        }
    }
}
