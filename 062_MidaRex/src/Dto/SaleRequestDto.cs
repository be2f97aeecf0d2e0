/*
 * Envelope that sends a new sale under the sale key along with comments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class SaleRequestDto
    {
        [JsonProperty("sale")]
        public NewSaleDto Sale { get; set; }

        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
