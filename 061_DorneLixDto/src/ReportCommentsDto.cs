/*
 * Comment blocks for a report: a header plus one counters comment block per currency. The keys
 * byn, usd, eur and rub match the four CurrencyType members.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ReportCommentsDto
    {
        [JsonProperty("header")]
        public HeaderCommentsDto Header { get; set; }
        [JsonProperty("byn")]
        public CountersCommentsDto BynComments { get; set; }
        [JsonProperty("usd")]
        public CountersCommentsDto UsdComments { get; set; }
        [JsonProperty("eur")]
        public CountersCommentsDto EurComments { get; set; }
        [JsonProperty("rub")]
        public CountersCommentsDto RubComments { get; set; }
    }
}
