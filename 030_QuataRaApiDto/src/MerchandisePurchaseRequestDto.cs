/*
 * Purchase request: the amount plus the reqGID JSON value, exposed as ReqId, over the card
 * operation fields.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class MerchandisePurchaseRequestDto: BaseCardOperationRequestDto
    {
        [JsonProperty("reqGID")] public string ReqId { get; set; }
        [JsonProperty("amount")] public decimal Amount { get; set; }

        public MerchandisePurchaseRequestDto()
        {
        }
    }
}
