namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    /// <summary>
    /// JSON modifier on a receipt line: an integer type and a decimal sum.
    /// </summary>
    public class ReceiptModifierDto
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }
    }
}
