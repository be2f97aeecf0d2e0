/*
 * JSON body holding one integer payment mode for a payment demand.
 */
namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    public class DemandPaymentRequestDto
    {
        [JsonProperty("paymentMode")]
        public int PaymentMode { get; set; }
    }
}
