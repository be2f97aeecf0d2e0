/*
 * Rollback totals split into cash, card and other amounts; unlike money-back totals, there is no
 * overall sum field.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class RollbackTotalsDto
    {
        [JsonProperty("cash")]
        public string CashSum { get; set; }

        [JsonProperty("card")]
        public string CardSum { get; set; }

        [JsonProperty("other")]
        public string Other { get; set; }
    }
}
