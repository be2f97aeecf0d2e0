/*
 * Snapshot of a shift nested in TokenStateDto: next cheque number, shift number and open date,
 * cash_in amounts keyed by JSON name, and two raw strings.
 */
using System;
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class ShiftStateDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("next_cheque_number")]
        public uint NextChequeNumber { get; set; }

        /// <summary>
        /// A ushort, like ReportDto.Number and ReceiptRequestDto.ShiftNumber.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shift_number")]
        public ushort ShiftNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("shift_open_date")]
        public DateTime ShiftOpenDate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cash_in")]
        public Dictionary<string, string> CashIn { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("user_data")]
        public string UserData { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("trade_point_information")]
        public string TradePointInformation { get; set; }
    }
}
