/*
 * Common base for reply DTOs: an error object with code and message, read from the JSON keys
 * error, code and message.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class BaseResponseDto
    {
        [JsonProperty("error")]
        public Error Error { get; set; }

        public BaseResponseDto()
        {
        }
    }

    public class Error
    {
        [JsonProperty("code")]
        public string Code { get; set; }
        [JsonProperty("message")]
        public string Message { get; set; }

        public Error()
        {
        }
    }
}
