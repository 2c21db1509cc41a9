using System;
using Newtonsoft.Json;

namespace Talsalor.ViewModels
{
    /// <summary>
    /// One purchase of the child, as the history lists it.
    /// </summary>
    public class Transaction
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
