/*
 * Identifies a document by a uid string and a date, which Json.NET reads from the key date into a
 * DateTime.
 */
using Newtonsoft.Json;
using System;

namespace DorneLix.Dto
{
    public class OldestDocumentDto
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }
        [JsonProperty("date")]
        public DateTime DateTime { get; set; }
    }
}
