/*
 * Request body that names an order by order_id and carries its data as an OrderDto.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class OrderRequestDto
    {
        [JsonProperty("order_id")]
        public string OrderId { get; set; }
        [JsonProperty("order")]
        public OrderDto Order { get; set; }
    }
}
