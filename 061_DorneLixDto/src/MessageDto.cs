/*
 * Generic message envelope with a type written by enum name, an address and reply address, a
 * payload whose shape is set by TData, and string headers.
 */
using System.Collections.Generic;
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
{
    public class MessageDto<TData>
    {
        /// <summary>
        /// Headers starts as an empty dictionary, so a new message serializes headers as an empty
        /// object. A JSON null in the input would still set it to null.
        /// </summary>
        public MessageDto()
        {
            this.Headers = new Dictionary<string, string>();
        }
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType Type { get; set; }
        [JsonProperty("address")]
        public string Address { get; set; }
        [JsonProperty("reply_address")]
        public string ReplyAddress { get; set; }
        [JsonProperty("data")]
        public TData Data { get; set; }
        [JsonProperty("headers")]
        public Dictionary<string,string> Headers{ get; set; }

    }
}
