// Stand-in for the app's servers: an HTTP proxy on 127.0.0.1 that serves their hosts itself (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace TalsalorServer
{
    public sealed partial class Server : IDisposable
    {
        static readonly string[] Hosts = { "api.kidwallet.example", "static.config.example", "helpdesk.example", "google.com", "www.google.com" };
        static readonly string Dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);

        readonly TcpListener listener;
        readonly X509Certificate2 certificate;

        public int ProxyPort { get; private set; }

        /// <summary>
        /// The self-signed certificate of all the hosts; SSL_CERT_FILE points at it.
        /// </summary>
        public string CertificatePath { get { return Path.Combine(Dir, "cert.pem"); } }

        /// <summary>
        /// With a store the accounts are loaded from it (from the seed while it does not exist yet) and written back.
        /// </summary>
        public static Server Start(int port = 0, string seedPath = null, string storePath = null)
        {
            return new Server(port, seedPath, storePath);
        }

        Server(int port, string seedPath, string storePath)
        {
            certificate = X509Certificate2.CreateFromPemFile(CertificatePath, Path.Combine(Dir, "key.pem"));
            catalogue = Gzip(File.ReadAllBytes(Path.Combine(Dir, "games.json")));
            store = storePath;
            if (store != null && File.Exists(store))
                accounts.AddRange(Newtonsoft.Json.JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(store)));
            else if (seedPath != null)
            {
                Seed(File.ReadAllText(seedPath));
                Save();
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            ProxyPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(Accept);
        }

        public void Dispose()
        {
            listener.Stop();
        }

        async Task Accept()
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch { return; }
                _ = Serve(client);
            }
        }

        // One connection: proxy requests, a CONNECT turning it into a tunnel to the named host (TLS on 443).
        async Task Serve(TcpClient client)
        {
            using (client)
            {
                Stream s = client.GetStream();
                string tunnel = null;
                try
                {
                    Request r;
                    while ((r = await ReadRequest(s)) != null)
                    {
                        if (r.Method == "CONNECT")
                        {
                            var hostPort = r.Target.Split(':');
                            if (tunnel != null || hostPort.Length != 2 || Array.IndexOf(Hosts, hostPort[0]) < 0 || (hostPort[1] != "443" && hostPort[1] != "80"))
                            {
                                Console.WriteLine("CONNECT " + r.Target + " refused");
                                await Write(s, new Reply(502, "", "Bad Gateway"));
                                return;
                            }
                            await s.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                            tunnel = hostPort[0];
                            if (hostPort[1] == "443")
                            {
                                var ssl = new SslStream(s);
                                await ssl.AuthenticateAsServerAsync(certificate);
                                s = ssl;
                            }
                            continue;
                        }
                        Uri uri;
                        if (Uri.TryCreate(r.Target, UriKind.Absolute, out uri) && uri.Scheme == "http")
                        {
                            r.Host = uri.Host;
                            r.Path = uri.AbsolutePath;
                        }
                        else
                        {
                            string host;
                            r.Host = tunnel ?? (r.Headers.TryGetValue("Host", out host) ? host.Split(':')[0] : "");
                            r.Path = r.Target.Split('?')[0];
                        }
                        Reply reply;
                        lock (this)
                            reply = Handle(r);
                        Console.WriteLine(r.Method + " " + r.Host + r.Path + " -> " + reply.Code);
                        await Write(s, reply);
                    }
                }
                catch (Exception e)
                {
                    if (!(e is IOException))
                        Console.WriteLine("error: " + e.Message);
                }
            }
        }

        sealed class Request
        {
            public string Method, Target, Host, Path;
            public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            public byte[] Body;
        }

        sealed class Reply
        {
            public int Code;
            public string Reason, Type;
            public byte[] Body;

            public Reply(int code, object body = null, string reason = null, string type = "application/json")
            {
                Code = code;
                Reason = reason ?? Regex.Replace(((HttpStatusCode)code).ToString(), "(?<=[a-z])(?=[A-Z])", " ");
                Body = body as byte[] ?? Encoding.UTF8.GetBytes(body == null ? "" : body as string ?? Newtonsoft.Json.JsonConvert.SerializeObject(body));
                Type = type;
            }
        }

        static async Task<Request> ReadRequest(Stream s)
        {
            var line = await ReadLine(s);
            if (string.IsNullOrEmpty(line))
                return null;
            var parts = line.Split(' ');
            var r = new Request { Method = parts[0], Target = parts[1] };
            while (!string.IsNullOrEmpty(line = await ReadLine(s)))
            {
                int i = line.IndexOf(':');
                r.Headers[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
            string length;
            r.Body = new byte[r.Headers.TryGetValue("Content-Length", out length) ? int.Parse(length) : 0];
            await s.ReadExactlyAsync(r.Body);
            return r;
        }

        static async Task<string> ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            var one = new byte[1];
            while (await s.ReadAsync(one, 0, 1) == 1 && one[0] != '\n')
                bytes.Add(one[0]);
            return Encoding.UTF8.GetString(bytes.ToArray()).TrimEnd('\r');
        }

        static async Task Write(Stream s, Reply reply)
        {
            var head = "HTTP/1.1 " + reply.Code + " " + reply.Reason + "\r\nContent-Type: " + reply.Type +
                "\r\nContent-Length: " + reply.Body.Length + "\r\n\r\n";
            await s.WriteAsync(Encoding.ASCII.GetBytes(head));
            await s.WriteAsync(reply.Body);
            await s.FlushAsync();
        }

        public static void Main(string[] args)
        {
            int port = 0;
            string seed = null, store = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1]);
                else if (args[i] == "--seed")
                    seed = args[i + 1];
                else if (args[i] == "--store")
                    store = args[i + 1];
            }
            var server = Start(port, seed, store);
            Console.WriteLine("proxy 127.0.0.1:" + server.ProxyPort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
