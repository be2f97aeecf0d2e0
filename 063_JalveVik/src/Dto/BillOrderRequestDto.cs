/*
 * Request body with an order id string and optional comments, which are left out of the JSON when
 * null; the class is internal by default.
 */
namespace JalveVik.Dto
{
    /// <summary>
    /// Печать счёта заказа
    /// </summary>
    class BillOrderRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
        public string OrderId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CommentsDto Comments { get; set; }
    }
}
