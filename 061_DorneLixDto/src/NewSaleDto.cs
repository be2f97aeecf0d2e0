/*
 * Input for a new sale, made of a token header, item and payment lists, and extra text. The
 * cheque-level discount is a string property named ChequeDiscountSum that goes on the wire as
 * cheque_discount.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewSaleDto
    {
        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }
        [JsonProperty("items")]
        public List<ItemDto> Items { get; set; }
        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }
        [JsonProperty("cheque_discount")]
        public string ChequeDiscountSum { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
