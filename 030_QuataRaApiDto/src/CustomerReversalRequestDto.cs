/*
 * Customer reversal request: a decimal amount plus the cati and rrn values, sent with the
 * inherited card operation fields.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class CustomerReversalRequestDto: BaseCardOperationRequestDto
    {
        [JsonProperty("amount")] public decimal Amount { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }
        

        public CustomerReversalRequestDto()
        {
        }
    }
}
