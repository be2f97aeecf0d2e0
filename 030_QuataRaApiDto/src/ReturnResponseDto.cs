/*
 * Return reply carrying PAN, authCode, bank, cati, docNumber, rrn and the htmlReceipt text as
 * Receipt, next to the inherited status and error fields, in the same layout as the purchase
 * reply.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class ReturnResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("PAN")] public string Pan { get; set; }
        [JsonProperty("authCode")] public string AuthCode { get; set; }
        [JsonProperty("bank")] public string Bank { get; set; }
        [JsonProperty("cati")] public string Cati { get; set; }
        [JsonProperty("docNumber")] public string DocNumber { get; set; }
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }
        [JsonProperty("rrn")] public string Rrn { get; set; }

        public ReturnResponseDto()
        {
        }
    }
}
