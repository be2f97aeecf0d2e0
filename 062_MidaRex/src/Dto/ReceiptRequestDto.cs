/*
 * Receipt lookup keys: an id, a shift number and the cheque's number within the shift.
 */
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class ReceiptRequestDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// Nullable, so the shift can be left unset; as a ushort it cannot go above 65535.
        /// </summary>
        [JsonProperty("shift_number")]
        public ushort? ShiftNumber { get; set; }

        /// <summary>
        /// Это порядковый номер чека в смене
        /// </summary>
        [JsonProperty("number")]
        public uint Number { get; set; }
    }
}
