/*
 * JSON loyalty card: a numeric id, a card number string and the program it belongs to.
 */
using Newtonsoft.Json;

namespace OplatiBank.Dto
{
    public class LoyaltyCardDto
    {
        [JsonProperty("cardId")]
        public long CardId { get; set; }

        [JsonProperty("cardNumber")]
        public string CardNumber { get; set; }

        [JsonProperty("loyaltyProgram")]
        public LoyaltyProgramDto LoyaltyProgram { get; set; }
    }
}
