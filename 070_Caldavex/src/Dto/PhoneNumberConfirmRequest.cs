/*
 * Request body that confirms a phone number with a code and a password.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class PhoneNumberConfirmRequest : BaseRequest
    {
        [JsonProperty("confirmCode")]
        public string ConfirmCode { get; set; }
        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
