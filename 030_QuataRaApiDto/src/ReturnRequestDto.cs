/*
 * Return request: an amount, the reqGID value as ReqId, and cati and rrn, added to the inherited
 * card operation fields.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class ReturnRequestDto: BaseCardOperationRequestDto
    {
        [JsonProperty("amount")] public decimal Amount { get; set; }
        [JsonProperty("reqGID")] public string ReqId { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }

        public ReturnRequestDto()
        {
        }
    }
}
