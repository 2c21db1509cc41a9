/*
 * Child model for Json.NET: the name goes both ways, while the id is only read in through the
 * setter-only _Id.
 */
using Talsalor.Api;
using Newtonsoft.Json;
using System;

namespace com.talsalor.model
{
	public class Child
	{
        [JsonIgnore]
        public Guid Id = Guid.Empty;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("id")]
        Guid _Id { set { Id = value; } }

        public Child()
        {
        }
        public Child(string name)
        {
            Name = name;
        }
    }
}
