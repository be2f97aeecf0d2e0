/*
 * Holds the request fields shared by the proxy calls. Newtonsoft.Json serializes them under the
 * JSON names in the attributes. A null property is left out of the JSON rather than written as
 * null.
 */
using Newtonsoft.Json;

namespace CustomDiscount.MeltaZa.Dto
{
    public class BaseDto
    {
        [JsonProperty("serviceUrl", NullValueHandling = NullValueHandling.Ignore)]
        public string ServiceUrl { get; set; }

        [JsonProperty("cuponCode", NullValueHandling = NullValueHandling.Ignore)]
        public string CuponCode { get; set; }

        [JsonProperty("storeID", NullValueHandling = NullValueHandling.Ignore)]
        public string StoreId { get; set; }

        [JsonProperty("terminalID", NullValueHandling = NullValueHandling.Ignore)]
        public string TerminalId { get; set; }

        [JsonProperty("un", NullValueHandling = NullValueHandling.Ignore)]
        public string Un { get; set; }
    }
}
