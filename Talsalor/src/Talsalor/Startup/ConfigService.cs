/*
 * Downloads a YAML configuration chosen by platform and app version, parses it into a
 * Configuration, and copies its API, games and voting URLs and its default limit into settings.
 * The download starts in the constructor and completes through callbacks. Readers of Configuration
 * block on a shared event until either the success callback or the failure callback has run. A
 * missing file or a parse failure still releases waiting readers, and Configuration then stays
 * null.
 */
using System;
using System.IO;
using System.Threading;
using Acr.Settings;

using Cirrious.MvvmCross.Plugins.DownloadCache;
using Cirrious.MvvmCross.Plugins.File;
using Talsalor.Services;
using YamlDotNet.Serialization;

namespace Talsalor.Startup
{
    public class ConfigService : IConfigService
    {
        private IPlatformService platformService;

        private IMvxFileDownloadCache downloader;

        private string url;

        ISettings settings;
        private readonly ILoggerService logger;

        /// <summary>
        /// Order matters: BuildURL needs platformService, and DeserializeYAML needs url, downloader
        /// and settings, so it runs last.
        /// </summary>
        public ConfigService(IPlatformService platformService, ISettings settings, ILoggerService logger)
        {
            this.platformService = platformService;
            this.logger = logger;
            this.url = BuildURL();
			// Cache named configData in its own folder; the TimeSpan lets a downloaded copy be
			// reused for six hours before it is fetched again.
			this.downloader =  new MvxFileDownloadCache("configData", "configData", 0, TimeSpan.FromHours(6));
            this.settings = settings;

            this.DeserializeYAML();
        }

        private string BuildURL()
        {
            var platform = this.platformService.SystemInfo.Platform.ToString();
            var version = this.platformService.SystemInfo.AppVersion;

            // Both platform and app version go into the path, so each build fetches its own config
            // file.
            return String.Format("https://static.config.example/config/{0}/{1}/config.yaml", platform, version); 
        }

        /// <summary>
        /// Static, so it is shared across instances. A ManualResetEvent stays set once the
        /// download has ended, so every later read goes through.
        /// </summary>
        private static ManualResetEvent opsAreDone = new ManualResetEvent(false);
        Configuration _configuration;

        public Configuration Configuration
        {
            get
            {
                // Blocks the calling thread until the download finishes or fails; read on the UI
                // thread before then, it stalls that thread.
                opsAreDone.WaitOne();
                return this._configuration;
            }
            private set { this._configuration = value; }
        }

        public void DeserializeYAML()
        {
            try
            {
				// The success callback receives the local path of the cached file; it is async so
				// the file can be read with ReadToEndAsync.
				downloader.RequestLocalFilePath(url, new Action<string>( async (string s) => {
                    var fileStore = MvxFileStoreHelper.SafeGetFileStore();

                    if (fileStore.Exists(s))
                    {
                        using (var fileReader = fileStore.OpenRead(s))
                        using (var reader = new StreamReader(fileReader))
                        {
                            var input = new StringReader(await reader.ReadToEndAsync());
                            var deserializer = new Deserializer();

                            try
                            {
                                var configuration = deserializer.Deserialize<Configuration>(input);
                                // Settings are written before Configuration is assigned;
                                // GameViewModel later reads the games URL from here.
                                this.settings.Set(ConfigSettingsKeys.api, configuration.urls.api);
                                this.settings.Set(ConfigSettingsKeys.games, configuration.urls.games);
                                this.settings.Set(ConfigSettingsKeys.voting, configuration.urls.voting);
                                this.settings.Set(ConfigSettingsKeys.limit, configuration.defaults.limit);
                                this.Configuration = configuration;
                            }
                            catch(Exception ex)
                            {
                                this.logger.Error(ex.StackTrace);
                            }

                            
                        }

                        
                    }

                    // Reached whether or not the file existed or parsed, so on this path readers
                    // of Configuration do not wait forever.
                    opsAreDone.Set();
                }), new Action<Exception>((Exception e) =>
                {
                    opsAreDone.Set();
                    this.logger.Error(e.StackTrace);
                }));
            }
            catch (Exception e)
            {
                this.logger.Error(e.StackTrace);
                throw;
            }
        }
    }
}
