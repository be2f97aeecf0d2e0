/*
 * Collects the comment blocks for each section of a money-back document, and
 * NewMoneyBackRequestDto sends it under comments. Its items section nests a header and an items
 * block of its own.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class MoneyBackCommentsDto
    {
        [JsonProperty("header")]
        public HeaderCommentsDto Header { get; set; }
        [JsonProperty("items")]
        public ItemsBlockCommentsDto Items { get; set; }
        [JsonProperty("totals")]
        public BlockCommentsDto Totals { get; set; }
        [JsonProperty("payments")]
        public BlockCommentsDto Payments { get; set; }
        [JsonProperty("cash")]
        public BlockCommentsDto Cash { get; set; }
        [JsonProperty("cashless")]
        public BlockCommentsDto Cashless { get; set; }
    }
}
