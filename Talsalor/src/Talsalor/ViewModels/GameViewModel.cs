/*
 * Loads the game catalogue for display. The constructor reads the games URL from settings. Start
 * seeds an empty list and calls GetData, which fetches a compressed JSON file through a download
 * cache, decompresses and parses it, and replaces Games. Featured, Top and New are views over
 * Games, recomputed on each read. Tapping a game records an analytics event and raises
 * AppStoreLoad so a subscriber can open the store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Acr.Settings;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using Cirrious.MvvmCross.Plugins.File;
using Talsalor.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Segment;

namespace Talsalor.ViewModels
{
    public class GameViewModel : TalsalorViewModel<GameViewModel>
    {
        readonly ILoggerService logger;

        #region Members

		private string k_jsonURL;
        private List<Game> _games;
		private IMvxFileDownloadCache downloader;
        private MvxCommand<Game> _gameClickedCommand;
		private ICompressionService compression;
        ISettings settings;

        #endregion Member
        
        #region Properties

        public List<Game> Games
        {
            get { return _games; }
            set
            {
                _games = value;
                this.RaisePropertyChanged(() => Games);
            }
        }

        /// <summary>
        /// Recomputed from Games on every read with no change notice of its own; only assigning
        /// Games raises one, so these lists refresh when Games is replaced.
        /// </summary>
        public IEnumerable<Game> Featured
        {
            get { return Games.Where(x => x.Featured).OrderBy(x => x.Title); }
        }

        public IEnumerable<Game> Top
        {
            // An Index of 0 or less counts as unranked and is dropped.
            get { return Games.Where(x => x.Index > 0).OrderBy(x => x.Index); }
        }

        public IEnumerable<Game> New
        {
            get { return Games.OrderByDescending(x => x.Created); }
        }

        #endregion Properties

        #region Constructor

		public GameViewModel(ICompressionService compression, ISettings settings, ILoggerService logger)
		{
            try
            {
				
            	this.logger = logger;
                this.settings = settings;
				this.compression = compression;

				// Cache named gameData keeping at most one file, reused for up to two days.
				downloader = new MvxFileDownloadCache("gameData", "gameData", 1, TimeSpan.FromDays(2));

                // The key is stored by ConfigService after it parses the remote config; if it was
                // never stored, construction logs and throws.
                if (settings.Contains(ConfigSettingsKeys.games))
                {
                    k_jsonURL = settings.Get<string>(ConfigSettingsKeys.games, "");
                }
                else
                {
                    throw new Exception("Game settings should never be null");
                }
            }
            catch (System.Exception e)
            {
                logger.Error(e.Message, new []{e});
                throw e;
            }

		}

        #endregion Constructor

        #region Helpers

        public void GetData()
        {
            try
            {
                logger.Debug("Requesting Supported Games");

                Action<string> onDownloaded = (string s) =>
                {
                    var fileStore = MvxFileStoreHelper.SafeGetFileStore();

                    // If the cached path does not exist, Games is left as it was, which after
                    // Start is the empty list.
                    if (fileStore.Exists(s))
                    {
                        using (var fileReader = fileStore.OpenRead(s))
                        using (var decompressedFile = this.compression.Decompress(fileReader))
                        using (var reader = new StreamReader(decompressedFile))
                        {
                            // The file's top-level candidates array is mapped onto GameData.games,
                            // and its elements become Game objects.
                            var data = JsonConvert.DeserializeObject<GameData>(reader.ReadToEnd());
                            Games = data.games;
                        }
                    }
                };

                Action<Exception> onDownloadFailed = (Exception e) =>
                {
                    // A failed download still assigns an empty list, so bindings get a change
                    // notice and the derived lists stay non-null.
                    Games = new List<Game>();
                    logger.Error(e.Message, new[] {e});
                };
				
				downloader.RequestLocalFilePath(k_jsonURL, onDownloaded, onDownloadFailed);

                // Written once the request is issued, not necessarily after Games has been filled.
                logger.Debug("Got Supported Games!");
            }
            catch (Exception e)
            {
                logger.Error(e.Message, new[] {e});
                throw e;
            }
        }


        #endregion Helpers
        #region Delegates

        public IMvxCommand GameClickedCommand
        {
            get { return _gameClickedCommand ?? (_gameClickedCommand = new MvxCommand<Game>(GameClicked)); }
        }

        void GameClicked(Game game)
        {
            // With no AppStoreLoad subscriber, a tap does nothing, not even tracking.
            if (AppStoreLoad != null) 
            {
                // The event's user id is the signed-in parent's id, and the game's Id is sent as
                // bundleId.
                Analytics.Client.Track (AccountInfo.Parent.Id.ToString (), AnalyticsEventNames.ClickedGameList, new Segment.Model.Properties {
                    { "bundleId", game.Id }
                },new Segment.Model.Options ().SetContext(TalsalorTrackingContext.Instance));

                this.AppStoreLoad(game);
            }
        }

        public event OpenAppStore AppStoreLoad; 

        #endregion delegates

        public override void Start()
        {
			base.Start ();
            // Seeded before GetData so Featured, Top and New have a list to read before the
            // download lands.
            Games = new List<Game>();
            GetData();

            this.logger.Debug("EXIT: GameViewModel");
        }

        public void Init(string id)
        {
            this.SelectedGame = id;
        }

        public string SelectedGame { get; set; }

        public class GameData
        {
            [JsonProperty("candidates")]
            public List<Game> games;
        }
    }
}
