/*
 * Groups two comment blocks for an items section, one under header and one under items.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ItemsBlockCommentsDto
    {
        [JsonProperty("header")]
        public BlockCommentsDto Header { get; set; }
        [JsonProperty("items")]
        public BlockCommentsDto Items { get; set; }
    }
}
