/*
 * Base type mapping the errors block onto Error; ReportDto inherits it.
 */
namespace JalveVik.Dto
{
    class ObjectErrorDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("errors")]
        public ErrorsDto Error { get; set; }
    }
}
