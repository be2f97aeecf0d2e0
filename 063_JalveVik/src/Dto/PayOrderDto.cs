/*
 * Pays an order named by a string id with a list of PaymentDto entries and a BundleDto, all under
 * snake_case keys.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class PayOrderDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("order_id")]
        public string OrderId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("payments")]
        public List<PaymentDto> Payments { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("bundle")]
        public BundleDto Bundle { get; set; }
    }
}
