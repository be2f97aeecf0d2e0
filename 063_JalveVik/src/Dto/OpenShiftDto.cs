/*
 * Carries mode as a plain string; OpenShiftDfsDto sends it as an object.
 */
namespace JalveVik.Dto
{
    class OpenShiftDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("mode")]
        public string Mode { get; set; }
    }
}
