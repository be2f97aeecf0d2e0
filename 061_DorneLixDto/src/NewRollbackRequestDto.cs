/*
 * Request body that pairs rollback data under rollback with its comment blocks under comments.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewRollbackRequestDto
    {
        [JsonProperty("rollback")]
        public NewRollbackDto Rollback { get; set; }
        [JsonProperty("comments")] 
        public RollbackCommentsDto Comments { get; set; }
    }
}
