/*
 * Request body that starts a password reset for a contact identity.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class ResetPasswordStartRequest : BaseRequest
    {
        [JsonProperty("notifierIdentity")]
        public string NotifierIdentity { get; set; }
    }
}
