/*
 * Request for a new sale, made of a bool link flag, the sale input and its comment blocks.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class SaleRequestDto
    {
        [JsonProperty("link")]
        public bool IsGetLink { set; get; }
        [JsonProperty("sale")]
        public NewSaleDto Sale { set; get; }
        [JsonProperty("comments")]
        public SaleCommentsDto Comments { set; get; }
    }
}
