using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Current shift state reported by the token.
    /// </summary>
    public class ShiftStateDto
    {
        /// <summary>
        /// Number of the next fiscal check
        /// </summary>
        [JsonProperty("next_cheque_number")]
        public uint NextChequeNumber { get; set; }

        /// <summary>
        /// Index of the current active cashier shift
        /// </summary>
        [JsonProperty("shift_number")]
        public ushort ShiftNumber { get; set; }

        /// <summary>
        /// Opening date of the current cashier shift
        /// </summary>
        [JsonProperty("shift_open_date")]
        public System.DateTime ShiftOpenDate { get; set; }

        /// <summary>
        /// Balance of cash left over at the cashier's mailbox at the end of
        /// the current cashier shift
        /// </summary>
        [JsonProperty("cash_in")]
        public Dictionary<string, string> CashIn { get; set; }
    }
}
