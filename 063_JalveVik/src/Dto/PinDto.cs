/*
 * Wraps a pin string in a one-key JSON object.
 */
namespace JalveVik.Dto
{
    class PinDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("pin")]
        public string Pin { get; set; }
    }
}
