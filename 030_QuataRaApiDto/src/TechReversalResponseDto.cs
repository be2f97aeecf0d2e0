/*
 * Technical reversal reply with the htmlReceipt text as Receipt plus cati, rrn and bank, next to
 * the inherited status and error fields.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class TechReversalResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }
        [JsonProperty("bank")] public string Bank { get; set; }

        public TechReversalResponseDto()
        {
        }
    }
}
