/*
 * Purchase reply with the same seven fields as the return and reversal replies: PAN, authCode,
 * bank, cati, docNumber, rrn, and the htmlReceipt text mapped to Receipt, on top of status and
 * error.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class MerchandisePurchaseResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("PAN")] public string Pan { get; set; }
        [JsonProperty("authCode")] public string AuthCode { get; set; }
        [JsonProperty("bank")] public string Bank { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("docNumber")] public string DocNumber { get; set; }
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }

        public MerchandisePurchaseResponseDto()
        {
        }
    }
}
