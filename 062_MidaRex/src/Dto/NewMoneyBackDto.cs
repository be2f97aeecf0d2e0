/*
 * Body of a new money-back request: an id, the cashier and currency header, the returned items and
 * the payments made back, serialized under money_back.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewMoneyBackDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("header")]
        public TokenChequeHeaderDto Header { get; set; }

        [JsonProperty("items")]
        public List<ItemDto> Items { get; set; }

        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }
    }
}
