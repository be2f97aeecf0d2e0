/*
 * JSON reply to a payment demand: a PIN, a dynamic QR string and a numeric session id.
 */
namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    public class DemandPaymentResponseDto
    {
        [JsonProperty("pin")]
        public string Pin { get; set; }

        [JsonProperty("dynamicQR")]
        public string DynamicQr { get; set; }

        [JsonProperty("sessionId")]
        public int SessionId { get; set; }
    }
}
