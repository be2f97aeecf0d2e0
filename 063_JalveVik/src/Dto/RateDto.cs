/*
 * Integer sum and per pair; absent keys deserialise as zero.
 */
namespace JalveVik.Dto
{
    class RateDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("sum")]
        public int Sum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("per")]
        public int Per { get; set; }
    }
}
