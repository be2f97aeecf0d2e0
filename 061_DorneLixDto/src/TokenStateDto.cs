/*
 * Token state holding the last uid string and a nested shift state under shift_state.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class TokenStateDto
    {
        [JsonProperty("last_uid")]
        public string LastUid { get; set; }
        [JsonProperty("shift_state")]
        public ShiftStateDto ShiftStateDto { get; set; }
    }
}
