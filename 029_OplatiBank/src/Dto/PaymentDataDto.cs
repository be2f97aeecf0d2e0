/*
 * JSON record of one payment: an id, integer type and status, a decimal sum, and the order number.
 * The created and paid dates stay as unparsed strings.
 */
namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    public class PaymentDataDto
    {
        [JsonProperty("paymentId")]
        public long PaymentId { get; set; }

        [JsonProperty("paymentType")]
        public int PaymentType { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("createdDate")]
        public string CreatedDate { get; set; }

        [JsonProperty("paidDate")]
        public string PaidDate { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }
    }
}
