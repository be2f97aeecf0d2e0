/*
 * Asks for a receipt by uint number. Because shift_number is nullable, Json.NET by default writes
 * it as null when unset.
 */
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ReceiptRequestDto
    {
        [JsonProperty("shift_number")]
        public ushort? ShiftNumber { get; set; }
        [JsonProperty("number")]
        public uint Number { get; set; }
    }
}
