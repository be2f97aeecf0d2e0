/*
 * Request body that sets a card number.
 */
using Newtonsoft.Json;

namespace Caldavex.Dto
{
    public class CardSetRequest : BaseRequest
    {
        /// <summary>
        /// Serialized under "CardNumber" with a capital C.
        /// </summary>
        [JsonProperty("CardNumber")]
        public string CardNumber { get; set; }
    }
}
