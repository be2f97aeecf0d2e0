namespace OplatiBank.Dto
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// JSON line of a receipt: an integer type, name, barcode, and decimal quantity, price and
    /// cost. The Discounts list is written under the JSON key "modifiers".
    /// </summary>
    public class ReceiptItemDto
    {
        [JsonProperty("type")]
        public int Type { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("barcode")]
        public string Barcode { get; set; }

        [JsonProperty("quantity")]
        public decimal Quantity { get; set; }

        [JsonProperty("price")]
        public decimal Price { get; set; }

        [JsonProperty("cost")]
        public decimal Cost { get; set; }

        [JsonProperty("modifiers")]
        public List<ReceiptModifierDto> Discounts { get; set; }
    }
}
