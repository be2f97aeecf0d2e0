/*
 * Identifies a printer by numeric vendor and product ids; missing keys read as zero.
 */
namespace JalveVik.Dto
{
    class PrinterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("vendor")]
        public uint VendorId { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("product")]
        public uint ProductId { get; set; }
    }
}
