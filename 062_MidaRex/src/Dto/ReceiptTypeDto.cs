/*
 * Carries only a receipt type, which is written as its enum name, such as sale or z_report.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class ReceiptTypeDto
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReceiptType Type { get; set; }
    }
}
