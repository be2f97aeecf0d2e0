/*
 * Pairs an int reply size with a command string; the string goes on the wire under b64_content,
 * not under its property name.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class EscPosDto
    {
        [JsonProperty("reply_size")]
        public int ReplySize { set; get; }

        [JsonProperty("b64_content")] 
        public string EscPosCommand { set; get; }
    }
}
