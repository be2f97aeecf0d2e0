/*
 * JSON shape of a consumer's status: a readiness flag plus their loyalty cards.
 */
namespace OplatiBank.Dto
{
    using System.Collections.Generic;
    using Newtonsoft.Json;

    public class ConsumerStatusDto
    {
        [JsonProperty("isConsumerReady")]
        public bool IsConsumerReady { get; set; }

        [JsonProperty("loyaltyCards")]
        public List<LoyaltyCardDto> LoyaltyCards { get; set; }
    }
}
