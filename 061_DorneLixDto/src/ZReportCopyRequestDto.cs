/*
 * Asks for a report copy by ushort number, sent with report comment blocks under comments.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ZReportCopyRequestDto
    {
        [JsonProperty("number")]
        public ushort Number { get; set; }
        [JsonProperty("comments")]
        public ReportCommentsDto ReportComments { get; set; }
    }
}
