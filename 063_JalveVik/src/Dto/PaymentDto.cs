/*
 * Describes one payment by type, name and value, all kept as strings.
 */
namespace JalveVik.Dto
{
    public class PaymentDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("payment_type")]
        public string PaymentType { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("value")]
        public string Value { get; set; }

        /// <summary>
        /// NullValueHandling.Ignore drops ref and currency from the output when null, while
        /// payment_type, name and value are still written as null.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("ref", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Ref { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("currency", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Currency { get; set; }
    }
}
