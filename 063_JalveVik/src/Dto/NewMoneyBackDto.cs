/*
 * Money-back body: the shared cheque header plus the refunded items and the payments; all three
 * are always serialized.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class NewMoneyBackDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("header")]
        public TokenChequeHeaderDto Header { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("items")]
        public List<ItemDto> Items { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("payments")]
        public List<PaymentDto> Payments { get; set; }
    }
}
