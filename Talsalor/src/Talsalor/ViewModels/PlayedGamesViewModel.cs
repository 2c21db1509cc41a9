/*
 * Fetches a played-games list from a URL passed in at construction, through a download cache that
 * keeps one file for up to two days. The file is decompressed with the injected compression
 * service and parsed as JSON. Start calls GetData, which gives the cache one callback for the
 * local file path and one for failure. Each outcome ends by assigning Games, whose setter raises
 * PropertyChanged so bound views refresh. Games stays null until a callback has run, since nothing
 * sets it earlier.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Cirrious.MvvmCross.Plugins.DownloadCache;
using Cirrious.MvvmCross.Plugins.File;
using Talsalor.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Talsalor.ViewModels
{
    /// <summary>
    /// Same download, decompress and parse steps as GameViewModel, but the URL is passed in rather
    /// than read from settings.
    /// </summary>
    public class PlayedGamesViewModel : TalsalorViewModel<PlayedGamesViewModel>
    {
        #region Members

        private string k_jsonURL;
        private List<Game> _games;
        private IMvxFileDownloadCache downloader;

		private ICompressionService compression;

        #endregion

        #region Properties

        public List<Game> Games
        {
            get { return _games; }
            set
            {
                _games = value;
                RaisePropertyChanged(() => Games);
            }
        }
        #endregion


        #region Constructor

        public PlayedGamesViewModel(string url, ICompressionService compression)
        {
            try
            {
                k_jsonURL = url; 

				this.compression = compression;
				// Same "gameData" cache name and folder as GameViewModel, so both share stored
				// files.
				downloader = new MvxFileDownloadCache("gameData", "gameData", 1, TimeSpan.FromDays(2));
			}
            catch (Exception)
            {
            }
        }

        #endregion


        #region Helpers

        public void GetData()
        {
            try
            {
				downloader.RequestLocalFilePath(k_jsonURL, new Action<string>( async (string s) =>
                {
                    var fileStore = MvxFileStoreHelper.SafeGetFileStore();

                    // If the cached path does not exist, Games is not assigned and keeps its
                    // earlier value, which is null on a first load.
                    if (fileStore.Exists(s))
                    {
                        try
                        {
							using (var fileReader = fileStore.OpenRead(s))
							using (var decompressedFile = compression.Decompress(fileReader))
							using (var reader = new StreamReader(decompressedFile))
							{
								// The list comes from the "candidates" key through GameData; if
								// parsing gives null, reading data.games throws, and the catch
								// below turns that into an empty list.
								var data = JsonConvert.DeserializeObject<GameData>(reader.ReadToEnd());

								Games = data.games;
							}
                        }
                        catch (Exception)
                        {
                            // A file that is not compressed JSON is taken as a failed download.
                            Games = new List<Game>();
                        }
                    }
                }), new Action<Exception>((Exception e) =>
                {
                    // On a failed download Games becomes an empty list rather than null, so bound
                    // views show no games.
                    Games = new List<Game>();
                }));
            }
            catch (Exception)
            {
                throw;
            }
        }

        #endregion


        public override void Start()
        {
            base.Start();
            GetData();
        }

        /// <summary>
        /// Matches GameViewModel.GameData, mapping the "candidates" key to games.
        /// </summary>
        public class GameData
        {
            [JsonProperty("candidates")]
            public List<Game> games;
        }
    }
}
