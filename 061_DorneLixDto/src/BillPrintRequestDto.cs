/*
 * Request body that names an order by string id under order_id and carries its comment blocks
 * under comments.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class BillPrintRequestDto
    {
        [JsonProperty("order_id")]
        public string OrderId { set; get; }
        [JsonProperty("comments")]
        public BillCommentsDto Comments { set; get; }
    }
}
