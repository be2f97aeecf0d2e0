/*
 * Names a receipt by number and an optional shift number, written as null when unset.
 */
namespace JalveVik.Dto
{
    class ReceiptRequestDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("shift_number")]
        public ushort? ShiftNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("number")]
        public uint Number { get; set; }
    }
}
