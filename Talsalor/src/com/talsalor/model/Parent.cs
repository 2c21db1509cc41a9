/*
 * Parent account model for Json.NET, carrying name, email and password both ways. The id arrives
 * through the setter-only private _Id property, while Id itself is ignored, so an id is read but
 * never written.
 */
using Talsalor.Api;
using Newtonsoft.Json;
using System;

namespace com.talsalor.model
{
	public class Parent
	{
        [JsonIgnore]
        public Guid Id = Guid.Empty;

        [JsonProperty("name")]
        public string Name;

        [JsonProperty("email")]
        public string Email;

        [JsonProperty("password")]
        public string Password;

        [JsonProperty("id")]
        Guid _Id { set { Id = value; } }

        public Parent()
        {
        }
        public Parent(string name, string email, string password)
        {
            Name = name;
            Email = email;
            Password = password;
        }
    }
}
