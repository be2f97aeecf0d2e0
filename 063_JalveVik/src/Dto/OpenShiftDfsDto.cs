/*
 * Maps the mode key to a nested ModeDto, unlike OpenShiftDto's string mode.
 */
namespace JalveVik.Dto
{
    class OpenShiftDfsDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("mode")]
        public ModeDto Mode { get; set; }
    }
}
