/*
 * Duty-free block attached to a sale. Customer and document number are always serialized; flight
 * and train are optional and omitted when null, so only the travel reference that is set reaches
 * the service.
 */
namespace JalveVik.Dto
{
    /// <summary>
    /// Данные продажи беспошлинной торговли
    /// </summary>
    class DfsSaleDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("customer")]
        public string Customer { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("doc_number")]
        public string DocNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("flight", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Flight { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("train", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Train { get; set; }
    }
}
