/*
 * Response to confirming a phone number.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class PhoneNumberConfirmResponse : BaseResponse
    {
        /// <summary>
        /// Reads the JSON field "confirmCode", not "data".
        /// </summary>
        [JsonProperty("confirmCode")]
        public string Data { get; set; }
    }
}
