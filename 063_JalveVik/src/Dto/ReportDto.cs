/*
 * Maps a shift report, inheriting the errors block from ObjectErrorDto so an error reply and a
 * report share one type. Counters are keyed by the names inside currency_counters, and
 * total_income maps its keys to amounts kept as strings.
 */
using System;
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class ReportDto : ObjectErrorDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("uid")]
        public string Uid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("cashier")]
        public string Cashier { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("device_id")]
        public uint DeviceId { get; set; }

        /// <summary>
        /// The tax_number key lands in Unp; TokenInfoDto maps the same key to TaxNumber.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("tax_number")]
        public uint Unp { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("company_name")]
        public string CompanyName { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("open_date")]
        public DateTime OpenDate { get; set; }

        /// <summary>
        /// Nullable, so a missing or null close_date stays null, while a missing open_date reads as
        /// DateTime.MinValue.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("close_date")]
        public DateTime? CloseDate { get; set; }

        /// <summary>
        /// A ushort holds 0 to 65535; a larger number makes deserialisation fail.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("number")]
        public ushort Number { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("first_sale_number")]
        public uint FirstSaleNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("last_sale_number")]
        public uint LastSaleNumber { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("sales_count")]
        public ushort SalesCount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("currency_counters")]
        public Dictionary<string, ReportCounterDto> Counters { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("total_income")]
        public Dictionary<string, string> TotalIncome { get; set; }
    }
}
