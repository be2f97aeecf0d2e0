/*
 * Wraps a rollback with its unique id and optional comments; the comments key is omitted when
 * null, and the other two always appear.
 */
namespace JalveVik.Dto
{
    class NewRollbackRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("rollback")]
        public NewRollbackDto Rollback { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("unique_id")]
        public string UniqueId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("comments", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public CommentsDto Comments { get; set; }
    }
}
