using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Token state, used after a failure to check whether the last operation went through.
    /// </summary>
    public class TokenStateDto
    {
        /// <summary>
        /// The unique identifier of the last operation to find out 
        /// the last executed operation (if it is a check, after its 
        /// successful execution, the number of the last check can 
        /// be seen in the response to this request)
        /// </summary>
        [JsonProperty("last_uid")]
        public string LastUid { get; set; }

        /// <summary>
        /// Shift info
        /// </summary>
        [JsonProperty("shift_state")]
        public ShiftStateDto ShiftStateDto { get; set; }
    }
}
