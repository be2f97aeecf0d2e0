/*
 * Carries only an order id; CancelOrder sends it with the cancel_order action.
 */
namespace JalveVik.Dto
{
    class OrderIdDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
        public string OrderId { get; set; }
    }
}
