/*
 * Pays an existing order, named by id, with a list of payments and the sale comment blocks.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class PayOrderRequestDto
    {
        /// <summary>
        /// Here link is a bool flag, while SaleDto uses the same key for a string.
        /// </summary>
        [JsonProperty("link")]
        public bool IsGetLink { get; set; }
        [JsonProperty("order_id")]
        public string OrderId { get; set; }
        [JsonProperty("payments")] 
        public List<PaymentDto> Payments { get; set; }
        [JsonProperty("comments")]
        public SaleCommentsDto Comments { set; get; }
    }
}
