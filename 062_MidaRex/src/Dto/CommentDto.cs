/*
 * Maps one comment element to JSON; the enum fields go through ServiceEnumConverter, so each is
 * written by the first name declared for its value, and every optional field is left out of the
 * output when null.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class CommentDto
    {
        /// <summary>
        /// Type is not nullable and has no NullValueHandling, so it is always written, even when it
        /// holds the enum's default value.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public CommentType Type { get; set; }

        [JsonProperty("content")]
        public string Content { get; set; }

        [JsonProperty("align", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public AlignCommentType? Align { get; set; }

        /// <summary>
        /// Kind uses BarCode1dType, while the request-side CommentReqInfo uses BarcodeCommentType,
        /// so the value has to be mapped between the two enums.
        /// </summary>
        [JsonProperty("kind", NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public BarCode1dType? Kind { get; set; }

        /// <summary>
        /// Size, Width and Height are bytes, so each is limited to 0–255.
        /// </summary>
        [JsonProperty("size", NullValueHandling = NullValueHandling.Ignore)]
        public byte? Size { get; set; }

        [JsonProperty("width", NullValueHandling = NullValueHandling.Ignore)]
        public byte? Width { get; set; }

        [JsonProperty("height", NullValueHandling = NullValueHandling.Ignore)]
        public byte? Height { get; set; }

        /// <summary>
        /// Dh, Dw and Transient are nullable bools: null omits the key entirely instead of sending
        /// false.
        /// </summary>
        [JsonProperty("dh", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Dh { get; set; }

        [JsonProperty("dw", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Dw { get; set; }

        [JsonProperty("transient", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Transient { get; set; }
    }
}
