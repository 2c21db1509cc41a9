/*
 * Plain JSON data holder for one candidate entry: Json.NET fills each public property from the key
 * of the same name, matched without regard to case, through its backing field.
 */
using Newtonsoft.Json;

namespace Talsalor.Services
{
    public class Candidate
    {
        private string id;
        private string title;
        private string developer;
        private string icon_small; 
        private string icon;
        private string description;
        private string bundleId;

        /// <summary>
        /// JsonIgnore keeps this out of both reading and writing JSON, so a freshly parsed
        /// candidate always has it false and only app code sets it.
        /// </summary>
        [JsonIgnore]
        public bool HasVoted;

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public string Developer
        {
            get { return developer; }
            set { developer = value; }
        }

        public string Icon_Small
        {
            get { return icon_small; }
            set { icon_small = value; }
        }

        public string Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string BundleId
        {
            get { return bundleId; }
            set { bundleId = value; }
        }
    }
}
