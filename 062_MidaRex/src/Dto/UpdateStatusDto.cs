/*
 * Status update that uses camelCase keys, unlike the snake_case keys elsewhere. Every value-type
 * field is nullable, so fields missing from the JSON stay null and can be told apart from zero or
 * false.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class UpdateStatusDto
    {
        [JsonProperty("blockReasons")]
        public BlockReasonsDto BlockReasons { get; set; }

        [JsonProperty("chwMaxValue")]
        public int? ChwMaxValue { get; set; }

        [JsonProperty("companyName")]
        public string CompanyName { get; set; }

        [JsonProperty("isActive")]
        public bool? IsActive { get; set; }

        [JsonProperty("rn")]
        public int? RegNumber { get; set; }

        [JsonProperty("taxNumber")]
        public int? TaxNumber { get; set; }

        [JsonProperty("tradeAddr")]
        public string TradeAddr { get; set; }

        [JsonProperty("tradeName")]
        public string TradeName { get; set; }
    }
}
