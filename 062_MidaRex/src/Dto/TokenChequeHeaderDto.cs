/*
 * Header sent with new documents: the cashier name and an optional currency, which is written by
 * name, such as BYN.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class TokenChequeHeaderDto
    {
        [JsonProperty("cashier")]
        public string Cashier { get; set; }

        [JsonProperty("currency")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyType? Currency { get; set; }
    }
}
