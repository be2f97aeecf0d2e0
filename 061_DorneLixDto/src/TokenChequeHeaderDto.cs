/*
 * Header used by the new-document inputs, orders and sum cheques. It holds a cashier name and an
 * optional currency, written by name or as null when unset.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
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
