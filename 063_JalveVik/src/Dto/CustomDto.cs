/*
 * Carries the esc_pos string found under ReprDto's custom key.
 */
namespace JalveVik.Dto
{
    class CustomDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("esc_pos")]
        public string EscPos { get; set; }
    }
}
