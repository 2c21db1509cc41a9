/*
 * Json.NET model for one game entry. Several properties carry JsonProperty names so that
 * snake_case keys such as app_store_url and content_rating land on differently named properties,
 * while the rest match by name without regard to case. GameViewModel parses lists of these, then
 * filters and sorts them by Featured, Index and Created.
 */
using System;
using Newtonsoft.Json;

namespace Talsalor.Services
{
    public class Game
    {
        private string id;
        private string icon_small;
        private string title;
        private string app_store_url;
        private string content_rating;
        private string developer;
        private string description;
        private string icon;
        private string category;
        private bool featured;
        private int index;
        private DateTime created;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [JsonProperty("icon_small")]
        public string SmallIcon
        {
            get { return icon_small; }
            set{ icon_small = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        [JsonProperty("app_store_url")]
        public string AppStoreUrl
        {
            get { return app_store_url; }
            set { app_store_url = value; }
        }

        [JsonProperty("content_rating")]
        public string Rating
        {
            get { return content_rating; }
            set { content_rating = value; }
        }

        public string Developer
        {
            get { return developer; }
            set{ developer = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public string Category
        {
            get { return category; }
            set { category = value; }
        }

        [JsonProperty("featured")]
        public bool Featured
        {
            get { return featured; }
            set { featured = value; }
        }

        /// <summary>
        /// Filled from list_rank; GameViewModel.Top keeps only values above zero and sorts them
        /// ascending, so ranks 3, 0 and 1 list as 1 then 3.
        /// </summary>
        [JsonProperty("list_rank")]
        public int Index
        {
            get { return index; }
            set { index = value; }
        }

        /// <summary>
        /// Filled from insert_date and parsed by Json.NET as a date; GameViewModel.New orders games
        /// newest first by this value.
        /// </summary>
        [JsonProperty("insert_date")]
        public DateTime Created
        {
            get { return created; }
            set { created = value; }
        }
    }
}
