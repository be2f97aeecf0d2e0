/*
 * X-report print request whose only payload is the comments to print.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class PrintXReportRequestDto
    {
        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
