using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Platform;

namespace Talsalor.Tests
{
    /// <summary>Starts the core as the platform's setup does, once per test run, in a fresh data folder.</summary>
    public static class TestApp
    {
        static readonly object gate = new object();
        static bool booted;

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

        class ConsoleTrace : IMvxTrace
        {
            public void Trace(MvxTraceLevel level, string tag, Func<string> message) { Trace(level, tag, message()); }
            public void Trace(MvxTraceLevel level, string tag, string message) { }
            public void Trace(MvxTraceLevel level, string tag, string message, params object[] args) { }
        }
    }
}
