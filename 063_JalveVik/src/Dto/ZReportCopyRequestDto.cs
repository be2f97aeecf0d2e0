/*
 * Number of the Z-report to copy; as a ushort it cannot exceed 65535.
 */
namespace JalveVik.Dto
{
    class ZReportCopyRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("number")]
        public ushort Number { get; set; }
    }
}
