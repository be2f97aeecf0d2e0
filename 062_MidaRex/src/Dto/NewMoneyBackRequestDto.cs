/*
 * Request envelope that pairs one money-back body with the comments to print, under the keys
 * money_back and comments.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class NewMoneyBackRequestDto
    {
        [JsonProperty("money_back")]
        public NewMoneyBackDto MoneyBack { get; set; }

        [JsonProperty("comments")]
        public CommentsDto Comments { get; set; }
    }
}
