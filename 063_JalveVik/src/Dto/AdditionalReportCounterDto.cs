/*
 * Wraps the third_party block of a report's additional counters for JSON mapping.
 */
namespace JalveVik.Dto
{
    class AdditionalReportCounterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("third_party")]
        public ThirdPartyAdditionalReportCounterDto ThirdParty { get; set; }
    }
}
