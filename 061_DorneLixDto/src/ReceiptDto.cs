/*
 * Generic receipt wrapper that holds a ReceiptType written by name and content whose shape is set
 * by TRec.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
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
