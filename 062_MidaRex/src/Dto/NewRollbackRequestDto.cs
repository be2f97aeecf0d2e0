/*
 * Request envelope pairing a rollback body with comments, serialized under the keys rollback and
 * comments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewRollbackRequestDto
    {
        [JsonProperty("rollback")]
        public NewRollbackDto Rollback { get; set; }

        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
