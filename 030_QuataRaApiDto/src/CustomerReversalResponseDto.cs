/*
 * Customer reversal reply with PAN, authCode, bank, cati, docNumber, rrn and the htmlReceipt text,
 * which lands in Receipt. It has the same seven fields as the purchase and return replies, on top
 * of status and error.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class CustomerReversalResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("PAN")] public string Pan { get; set; }
        [JsonProperty("authCode")] public string AuthCode { get; set; }
        [JsonProperty("bank")] public string Bank { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("docNumber")] public string DocNumber { get; set; }
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }

        public CustomerReversalResponseDto()
        {
        }
    }
}
