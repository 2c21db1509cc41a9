/*
 * Maps a JSON object with parent, child and limit members onto typed properties through Newtonsoft
 * attributes.
 */
using Newtonsoft.Json;

namespace com.talsalor.model
{
	public class Account
	{
        [JsonProperty("parent")]
        public Parent Parent { get; set; }

        [JsonProperty("child")]
        public Child Child { get; set; }

        [JsonProperty("limit")]
        public Limit Limit { get; set; }
    }
}
