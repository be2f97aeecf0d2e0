/*
 * Holds the comments printed before and after a document; both lists are serialized even when
 * null, as JSON null.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class CommentsDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("before")]
        public List<CommentDto> Before { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("after")]
        public List<CommentDto> After { get; set; }
    }
}
