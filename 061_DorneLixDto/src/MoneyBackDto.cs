/*
 * A recorded money-back with a link string, a full cheque header, one calculated item, the
 * payments, computed totals and extra text. NewMoneyBackDto is the input form, which takes a plain
 * item and has no link or totals.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class MoneyBackDto
    {
        [JsonProperty("link")]
        public string Link { get; set; }
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }
        [JsonProperty("item")]
        public CalculatedItemDto Item { get; set; }
        [JsonProperty("payments")]
        public List<PaymentDto> Payments { get; set; }
        [JsonProperty("totals")]
        public MoneyBackTotalsDto Totals { get; set; }
        [JsonProperty("extra")]
        public string Extra { get; set; }
    }
}
