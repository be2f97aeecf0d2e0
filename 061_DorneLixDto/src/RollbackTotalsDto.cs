/*
 * Rollback totals held as strings: sum, cash and cashless, plus an other amount that
 * MoneyBackTotalsDto does not have.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class RollbackTotalsDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("cash")]
        public string CashSum { get; set; }
        [JsonProperty("cashless")]
        public string CashlessSum { get; set; }
        [JsonProperty("other")]
        public string Other { get; set; }
    }
}
