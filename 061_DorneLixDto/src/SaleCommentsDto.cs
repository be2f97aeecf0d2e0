/*
 * Comment blocks for each section of a sale, used by SaleRequestDto and PayOrderRequestDto. The
 * items section goes under the key items_block, and payments nests separate blocks for payments
 * and change.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SaleCommentsDto
    {
        [JsonProperty("header")]
        public HeaderCommentsDto Header { get; set; }
        [JsonProperty("items_block")]
        public ItemsBlockCommentsDto Items { get; set; }
        [JsonProperty("sub_totals")]
        public BlockCommentsDto SubTotals { get; set; }
        [JsonProperty("totals")]
        public BlockCommentsDto Totals { get; set; }
        [JsonProperty("payments")]
        public PaymentsCommentsDto Payments { get; set; }
    }
}
