/*
 * JSON loyalty program with an id and a name; its open and close dates are kept as raw strings and
 * are not parsed.
 */
namespace OplatiBank.Dto
{
    using Newtonsoft.Json;

    public class LoyaltyProgramDto
    {
        [JsonProperty("programId")]
        public int ProgramId { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("openDate")]
        public string OpenDate { get; set; }

        [JsonProperty("closeDate")]
        public string CloseDate { get; set; }
    }
}
