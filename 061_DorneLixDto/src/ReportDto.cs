/*
 * A report record made of identity and company fields, an open date with an optional close date,
 * the first and last sale numbers with a sales count, and a list of per-currency counters.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorneLix.Dto
{
    public class ReportDto
    {
        [JsonProperty("uid")]
        public string Uid { get; set; }
        [JsonProperty("cashier")]
        public string Cashier { get; set; }
        [JsonProperty("device_id")]
        public uint DeviceId { get; set; }
        /// <summary>
        /// The property is named Unp but its wire key is tax_number, the same key TokenInfoDto maps
        /// to TaxNumber.
        /// </summary>
        [JsonProperty("tax_number")]
        public uint Unp { get; set; }
        [JsonProperty("company_name")]
        public string CompanyName { get; set; }
        [JsonProperty("open_date")]
        public DateTime OpenDate { get; set; }
        /// <summary>
        /// CloseDate is nullable, so a JSON null or a missing key leaves it null. OpenDate always
        /// holds a value, and a missing key leaves it at DateTime.MinValue.
        /// </summary>
        [JsonProperty("close_date")]
        public DateTime? CloseDate { get; set; }
        [JsonProperty("number")]
        public ushort Number { get; set; }
        [JsonProperty("first_sale_number")]
        public uint FirstSaleNumber { get; set; }
        [JsonProperty("last_sale_number")]
        public uint LastSaleNumber { get; set; }
        [JsonProperty("sales_count")]
        public ushort SalesCount { get; set; }
        [JsonProperty("counters")]
        public List<ReportCounterDto> Counters { get; set; }
    }
}
