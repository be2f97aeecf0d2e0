/*
 * Shift state holding the next cheque number as a uint, the shift number as a ushort and the date
 * the shift opened.
 */
using System;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ShiftStateDto
    {
        [JsonProperty("next_cheque_number")]
        public uint NextChequeNumber { get; set; }
        [JsonProperty("shift_number")]
        public ushort ShiftNumber { get; set; }
        [JsonProperty("shift_open_date")]
        public DateTime ShiftOpenDate { get; set; }
    }
}
