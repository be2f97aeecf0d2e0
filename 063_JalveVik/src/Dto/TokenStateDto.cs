/*
 * Pairs the last uid string with a nested ShiftStateDto under shift_state.
 */
namespace JalveVik.Dto
{
    class TokenStateDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("last_uid")]
        public string LastUid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("shift_state")]
        public ShiftStateDto ShiftStateDto { get; set; }
    }
}
