/*
 * Order body sent by CreateOrEditOrder. The order id, cashier and item list are always written.
 * Table, place, discount, markup and prepayment are dropped from the JSON when null. Discount and
 * markup are strings rather than numbers, so their formatting is fixed before serialization.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    /// <summary>
    /// Создание или изменение заказа ресторана
    /// </summary>
    class CreateOrEditOrderDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
        public string OrderId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cashier")]
        public string Cashier { get; set; }

        /// <summary>
        /// The unsigned type keeps table numbers non-negative, and null removes the key entirely
        /// instead of sending zero.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("table", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public uint? Table { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("place", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public uint? Place { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("discount", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Discount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("markup", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Markup { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("prepayment", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public PaymentDto PrePayment { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("items")]
        public List<ItemDto> Items { get; set; }
    }
}
