/*
 * Holds a JSON block reason: a nullable code and its message.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class BlockReasonsDto
    {
        [JsonProperty("code")]
        public int? Code { get; set; }

        [JsonProperty("message")]
        public string Message { get; set; }
    }
}
