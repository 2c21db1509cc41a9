// Stand-in for MvvmCross 3's File and DownloadCache plugins: a real file store under the app's data folder and a
// download cache that really downloads with HttpClient (see README).
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Plugins;
using Cirrious.MvvmCross.Plugins.File;

namespace Cirrious.MvvmCross.Plugins.File
{
    public interface IMvxFileStore
    {
        bool Exists(string path);
        Stream OpenRead(string path);
        Stream OpenWrite(string path);
        void EnsureFolderExists(string folderPath);
        string NativePath(string path);
    }

    /// <summary>Paths are relative to the app's data folder (TALSALOR_DATA, as Android's files dir).</summary>
    public class MvxFileStore : IMvxFileStore
    {
        public static string DataFolder
        {
            get
            {
                return Environment.GetEnvironmentVariable("TALSALOR_DATA")
                    ?? Path.Combine(Path.GetTempPath(), "talsalor-data");
            }
        }

        public string NativePath(string path) { return Path.Combine(DataFolder, path); }
        public bool Exists(string path) { return System.IO.File.Exists(NativePath(path)); }
        public Stream OpenRead(string path) { return System.IO.File.OpenRead(NativePath(path)); }
        public Stream OpenWrite(string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(NativePath(path)));
            return System.IO.File.Create(NativePath(path));
        }
        public void EnsureFolderExists(string folderPath) { Directory.CreateDirectory(NativePath(folderPath)); }
    }

    public static class MvxFileStoreHelper
    {
        public static IMvxFileStore SafeGetFileStore()
        {
            return Mvx.Resolve<IMvxFileStore>();
        }
    }

    public class TryResult<T>
    {
        public TryResult(bool success, T result)
        {
            Success = success;
            Result = result;
        }

        public bool Success { get; private set; }
        public T Result { get; private set; }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>
        /// Registers this stub's MvxFileStore itself, and only when no file store is registered
        /// yet. The real loader leaves this to the plugin manager, which registers the platform's
        /// store.
        /// </summary>
        public void EnsureLoaded()
        {
            if (!Mvx.CanResolve<IMvxFileStore>())
                Mvx.RegisterSingleton<IMvxFileStore>(new MvxFileStore());
        }
    }
}

namespace Cirrious.MvvmCross.Plugins.DownloadCache
{
    public interface IMvxFileDownloadCache
    {
        void RequestLocalFilePath(string httpSource, Action<string> success, Action<Exception> error);
    }

    public class MvxHttpFileDownloader
    {
        readonly int maxConcurrentDownloads;

        /// <summary>
        /// maxConcurrentDownloads is stored but never read, so downloads are not limited in number.
        /// The real downloader queues requests beyond this count.
        /// </summary>
        public MvxHttpFileDownloader(int maxConcurrentDownloads = 20)
        {
            this.maxConcurrentDownloads = maxConcurrentDownloads;
        }

        public async Task Download(string url, Stream destination)
        {
            using (var client = new HttpClient())
            using (var response = await client.GetAsync(url))
            {
                response.EnsureSuccessStatusCode();
                await response.Content.CopyToAsync(destination);
            }
        }
    }

    /// <summary>
    /// Keeps downloaded files under cacheFolder: one younger than maxFileAge is served again, and past maxFiles the
    /// oldest others are dropped. Success gets the file store path; error the exception.
    /// </summary>
    public class MvxFileDownloadCache : IMvxFileDownloadCache
    {
        readonly string cacheFolder;
        readonly int maxFiles;
        readonly TimeSpan maxFileAge;

        /// <summary>
        /// cacheName is ignored here; the real cache uses it to name the index it keeps of its
        /// entries.
        /// </summary>
        public MvxFileDownloadCache(string cacheName, string cacheFolder, int maxFiles, TimeSpan maxFileAge)
        {
            this.cacheFolder = cacheFolder;
            this.maxFiles = maxFiles;
            this.maxFileAge = maxFileAge;
        }

        /// <summary>Requests under way, from the call until success or error has returned, are told here.</summary>
        static readonly DiagnosticListener requests = new DiagnosticListener("Cirrious.MvvmCross.Plugins.DownloadCache");

        public void RequestLocalFilePath(string httpSource, Action<string> success, Action<Exception> error)
        {
            var request = new { Url = httpSource };
            requests.Write("Download.Start", request);
            Task.Run(async () =>
            {
                string path;
                try
                {
                    var store = (IMvxFileStore)Mvx.Resolve(typeof(IMvxFileStore));
                    store.EnsureFolderExists(cacheFolder);
                    var folder = store.NativePath(cacheFolder);
                    path = Path.Combine(cacheFolder, Hash(httpSource));
                    var info = new FileInfo(store.NativePath(path));
                    if (!info.Exists || DateTime.UtcNow - info.LastWriteTimeUtc > maxFileAge)
                    {
                        var temp = path + ".part";
                        using (var stream = store.OpenWrite(temp))
                            await new MvxHttpFileDownloader().Download(httpSource, stream);
                        System.IO.File.Move(store.NativePath(temp), info.FullName, true);
                    }
                    foreach (var old in new DirectoryInfo(folder).GetFiles().Where(f => f.Name != info.Name && f.Extension != ".part")
                        .OrderByDescending(f => f.LastWriteTimeUtc).Skip(Math.Max(0, maxFiles - 1)))
                        old.Delete();
                }
                catch (Exception e)
                {
                    error(e);
                    return;
                }
                success(path);
            }).ContinueWith(t => requests.Write("Download.Stop", request));
        }

        static string Hash(string url)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))).ToLowerInvariant();
        }
    }

    public class PluginLoader : IMvxPluginLoader
    {
        public static readonly PluginLoader Instance = new PluginLoader();

        /// <summary>
        /// Registers nothing here. The real loader registers a download cache and a downloader, so
        /// in this stub an IMvxFileDownloadCache resolves only after the app registers one.
        /// </summary>
        public void EnsureLoaded()
        {
        }
    }
}
