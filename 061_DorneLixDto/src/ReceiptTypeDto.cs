/*
 * Carries only a ReceiptType, written under type by its name, in the same way ReceiptDto does.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
{
    public class ReceiptTypeDto
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReceiptType Type { get; set; }
    }
}
