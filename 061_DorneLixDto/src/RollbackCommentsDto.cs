/*
 * Comment blocks for each section of a rollback document, sent by NewRollbackRequestDto under
 * comments. Only header uses HeaderCommentsDto, and every other section, from body and body_header
 * through number, totals, sum, cash, cashless and other, is a BlockCommentsDto.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class RollbackCommentsDto
    {
        [JsonProperty("header")]
        public HeaderCommentsDto Header { get; set; }
        [JsonProperty("body")]
        public BlockCommentsDto Body { get; set; }
        [JsonProperty("body_header")]
        public BlockCommentsDto BodyHeader { get; set; }
        [JsonProperty("number")]
        public BlockCommentsDto Number { get; set; }
        [JsonProperty("totals")]
        public BlockCommentsDto Totals { get; set; }
        [JsonProperty("sum")]
        public BlockCommentsDto Sum { get; set; }
        [JsonProperty("cash")]
        public BlockCommentsDto Cash { get; set; }
        [JsonProperty("cashless")]
        public BlockCommentsDto Cashless { get; set; }
        [JsonProperty("other")]
        public BlockCommentsDto Other { get; set; }
    }
}
