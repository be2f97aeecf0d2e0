/*
 * Pairs a string sum with a tax rate, written under tax_rate by its TaxRateType member name.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
{
    public class TaxRateSumDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }
        [JsonProperty("tax_rate")]
        [JsonConverter(typeof(StringEnumConverter))]
        public TaxRateType TaxRateType { get; set; }
    }
}
