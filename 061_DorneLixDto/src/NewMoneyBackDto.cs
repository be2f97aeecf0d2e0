/*
 * Input for a new money-back, made of a token cheque header, a single item, a payment list and
 * extra text. It carries no totals.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewMoneyBackDto
    {
        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }
        [JsonProperty("item")]
        public ItemDto Item { get; set; }
        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
