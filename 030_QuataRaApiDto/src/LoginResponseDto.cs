/*
 * Login reply that carries the sessionId JSON value next to the error block.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class LoginResponseDto: BaseResponseDto
    {
        [JsonProperty("sessionId")]
        public string SessionId { get; set; }

        public LoginResponseDto()
        {
        }
    }
}
