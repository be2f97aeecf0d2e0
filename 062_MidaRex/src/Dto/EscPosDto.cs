/*
 * Pairs an ESC/POS command, sent as Base64 text under b64_content, with the integer reply_size.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class EscPosDto
    {
        [JsonProperty("reply_size")]
        public int ReplySize { get; set; }

        [JsonProperty("b64_content")]
        public string EscPosCommand { get; set; }
    }
}
