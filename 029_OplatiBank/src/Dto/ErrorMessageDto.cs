/*
 * JSON error reply with a numeric code, an internal code, a developer message and a localized user
 * message.
 */
namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    public class ErrorMessageDto
    {
        [JsonProperty(("code"))]
        public int Code { get; set; }

        /// <summary>
        /// Computed from Code: any code other than 200, such as 404, counts as an error.
        /// </summary>
        public bool IsError => Code != 200;

        [JsonProperty(("internalCode"))]
        public string InternalCode { get; set; }

        [JsonProperty(("devMessage"))]
        public string DevMessage { get; set; }

        [JsonProperty(("userMessage"))]
        public UserMessageDto UserMessage { get; set; }
    }
}
