/*
 * Money-back totals held as strings: an overall sum and cash and cashless sums, keyed sum, cash
 * and cashless.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class MoneyBackTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("cash")]
        public string CashSum { get; set; }
        [JsonProperty("cashless")]
        public string CashlessSum { get; set; }
    }
}
