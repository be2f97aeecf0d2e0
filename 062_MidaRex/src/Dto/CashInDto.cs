/*
 * Maps one currency's cash amount; the currency is written and read by enum name through
 * StringEnumConverter, while the amount stays a string.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// Наличные в кассе по валюте
    /// </summary>
    public class CashInDto
    {
        [JsonProperty("currency")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyType Currency { get; set; }

        [JsonProperty("cash")]
        public string Cash { get; set; }
    }
}
