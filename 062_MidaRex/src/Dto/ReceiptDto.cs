/*
 * Generic receipt wrapper: a type, which StringEnumConverter writes by name (for example
 * money_back), and content of a caller-chosen type TRec.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class ReceiptDto<TRec>
    {
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ReceiptType Type { get; set; }

        [JsonProperty("content")]
        public TRec Content { get; set; }
    }
}
