/*
 * Identifies a printer by its vendor and product id numbers, both unsigned.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class PrinterInfoDto
    {
        [JsonProperty("vendor_id")]
        public uint VendorId { get; set; }

        [JsonProperty("product_id")]
        public uint ProductId { get; set; }
    }
}
