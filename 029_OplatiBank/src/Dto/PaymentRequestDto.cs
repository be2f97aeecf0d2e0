namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON payment request: an auth code, shift, decimal sum and order number, with the receipt
    /// details. The Receipt property maps to the JSON key "details".
    /// </summary>
    public class PaymentRequestDto
    {
        [JsonProperty("authCode")]
        public string AuthCode { get; set; }

        [JsonProperty("shift")]
        public string Shift { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }

        [JsonProperty("details")]
        public ReceiptDto Receipt { get; set; }
    }
}
