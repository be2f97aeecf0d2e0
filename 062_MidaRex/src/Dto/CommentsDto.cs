using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Комментарии, печатаемые до и после документа
    /// </summary>
    public class CommentsDto
    {
        [JsonProperty("before")]
        public List<CommentDto> Before { get; set; }

        [JsonProperty("after")]
        public List<CommentDto> After { get; set; }
    }
}
