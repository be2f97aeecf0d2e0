/*
 * Identifies a printer by unsigned vendor and product id numbers.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class PrinterInfoDto
    {
        [JsonProperty("vendor_id")]
        public uint VendorId { get; set; }
        [JsonProperty("product_id")]
        public uint ProductId { get; set; }
    }
}
