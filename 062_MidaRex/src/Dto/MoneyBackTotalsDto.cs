/*
 * Carries the totals of a money-back cheque as strings: the overall sum and its split into cash,
 * card and other payments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class MoneyBackTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("cash")]
        public string CashSum { get; set; }

        [JsonProperty("card")]
        public string CardSum { get; set; }

        [JsonProperty("other")]
        public string OtherSum { get; set; }
    }
}
