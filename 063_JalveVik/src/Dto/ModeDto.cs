/*
 * Nests ModeDfsDto under the dfs key; OpenShiftDfsDto holds it as its mode.
 */
namespace JalveVik.Dto
{
    class ModeDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("dfs")]
        public ModeDfsDto Dfs { get; set; }
    }
}
