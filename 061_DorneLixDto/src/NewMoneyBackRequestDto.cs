/*
 * Request body that pairs the new money-back data with its comment blocks for each section.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class NewMoneyBackRequestDto
    {
        [JsonProperty("money_back")]
        public NewMoneyBackDto MoneyBack { get; set; }
        [JsonProperty("comments")] 
        public MoneyBackCommentsDto Comments { get; set; }
    }
}
