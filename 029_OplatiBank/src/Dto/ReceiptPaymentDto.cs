namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON payment line of a receipt: an integer type, a decimal sum and a name.
    /// </summary>
    public class ReceiptPaymentDto
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
