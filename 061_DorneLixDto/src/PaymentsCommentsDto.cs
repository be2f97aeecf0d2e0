/*
 * Groups the comment blocks for the payments section and for the change section.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class PaymentsCommentsDto
    {
        [JsonProperty("payments")]
        public BlockCommentsDto Payments { get; set; }
        [JsonProperty("change")]
        public BlockCommentsDto Change { get; set; }
    }
}
