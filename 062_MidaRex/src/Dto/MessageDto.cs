/*
 * Wraps every message to and from the service in one generic envelope, with TData choosing the
 * payload type.
 */
using System.Collections.Generic;
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// Конверт каждого сообщения сервиса: адреса, тип, заголовки и данные
    /// </summary>
    public class MessageDto<TData>
    {
        /// <summary>
        /// Headers starts as an empty dictionary, so a new message can take headers without a null
        /// check.
        /// </summary>
        public MessageDto()
        {
            this.Headers = new Dictionary<string, string>();
        }

        /// <summary>
        /// The message type is written and read by enum name through StringEnumConverter.
        /// </summary>
        [JsonProperty("type")]
        [JsonConverter(typeof(StringEnumConverter))]
        public MessageType Type { get; set; }

        [JsonProperty("address")]
        public string Address { get; set; }

        [JsonProperty("reply_address")]
        public string ReplyAddress { get; set; }

        [JsonProperty("headers")]
        public Dictionary<string, string> Headers { get; set; }

        [JsonProperty("data")]
        public TData Data { get; set; }
    }
}
