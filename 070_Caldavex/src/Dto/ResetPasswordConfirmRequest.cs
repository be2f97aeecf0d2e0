/*
 * Request body that completes a password reset with the contact identity, the received code and
 * the new password.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class ResetPasswordConfirmRequest : BaseRequest
    {
        [JsonProperty("notifierIdentity")]
        public string NotifierIdentity { get; set; }
        [JsonProperty("confirmCode")]
        public string ConfirmCode { get; set; }
        [JsonProperty("newPassword")]
        public string NewPassword { get; set; }
    }
}
