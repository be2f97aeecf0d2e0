/*
 * Generic envelope for every request and reply: Send fills the type, address, reply address and
 * headers around the payload, and ValidateResponseMessage reads the address and type back from
 * each reply.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    /// <summary>
    /// Конверт каждого сообщения сервиса: адреса, тип, заголовки и данные
    /// </summary>
    class MessageDto<TData>
    {
        public MessageDto()
        {
            // Because of this, a reply without a headers key still deserializes with an empty
            // dictionary rather than null.
            Headers = new Dictionary<string, string>();
        }

        [Newtonsoft.Json.JsonPropertyAttribute("type")]
        public string Type { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("address")]
        public string Address { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("reply_address")]
        public string ReplyAddress { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("headers")]
        public Dictionary<string, string> Headers { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("data")]
        public TData Data { get; set; }
    }
}
