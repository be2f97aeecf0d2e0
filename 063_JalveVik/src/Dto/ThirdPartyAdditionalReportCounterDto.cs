/*
 * Two QtySumCounterDto counters, rollback and total, under AdditionalReportCounterDto's
 * third_party key.
 */
namespace JalveVik.Dto
{
    class ThirdPartyAdditionalReportCounterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("rollback")]
        public QtySumCounterDto Rollback { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("total")]
        public QtySumCounterDto Total { get; set; }
    }
}
