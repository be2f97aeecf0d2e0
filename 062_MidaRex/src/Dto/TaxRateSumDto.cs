/*
 * One tax line: a sum string and its rate, where the rate goes through ServiceEnumConverter rather
 * than StringEnumConverter.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class TaxRateSumDto
    {
        [JsonProperty("sum")]
        public string Sum { get; set; }

        [JsonProperty("tax_rate")]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public TaxRateType TaxRateType { get; set; }
    }
}
