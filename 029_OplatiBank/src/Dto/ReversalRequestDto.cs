namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON reversal request: the register number, shift, decimal sum, order number and a free-text
    /// description of the reversal.
    /// </summary>
    public class ReversalRequestDto
    {
        [JsonProperty("regNum")]
        public string RegNum { get; set; }

        [JsonProperty("shift")]
        public string Shift { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }

        [JsonProperty("orderNumber")]
        public string OrderNumber { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
