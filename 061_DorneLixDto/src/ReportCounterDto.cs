/*
 * Counters for one currency in a report: income plus a count and a sum for each kind of operation,
 * with an extended counters object nested at the end. Counts are ushort and sums are strings, so
 * any arithmetic on the sums needs the caller to parse them. ReportDto holds a list of these, one
 * entry per currency.
 */
using DorneLix.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DorneLix.Dto
{
    public class ReportCounterDto
    {
        /// <summary>
        /// Written by name, so CurrencyType.BYN goes out as "BYN". StringEnumConverter throws on a
        /// name it does not know.
        /// </summary>
        [JsonProperty("currency")]
        [JsonConverter(typeof(StringEnumConverter))]
        public CurrencyType Currency { get; set; }
        /// <summary>
        /// Income is a string like every sum field below.
        /// </summary>
        [JsonProperty("income")]
        public string Income { get; set; }
        /// <summary>
        /// Every count is ushort, so reading a value below 0 or above 65535 makes deserialization
        /// throw instead of wrapping the number.
        /// </summary>
        [JsonProperty("sales_count")]
        public ushort SalesCount { get; set; }
        [JsonProperty("sales_sum")]
        public string SalesSum { get; set; }
        [JsonProperty("sales_cashless_sum")]
        public string SalesCashlessSum { get; set; }
        [JsonProperty("sales_cash_sum")]
        public string SalesCashSum { get; set; }
        [JsonProperty("money_backs_count")]
        public ushort MoneyBacksCount { get; set; }
        [JsonProperty("money_backs_sum")]
        public string MoneyBacksSum { get; set; }
        [JsonProperty("deposits_count")]
        public ushort DepositsCount { get; set; }
        [JsonProperty("deposits_sum")]
        public string DepositsSum { get; set; }
        [JsonProperty("withdraws_count")]
        public ushort WithdrawsCount { get; set; }
        [JsonProperty("withdraws_sum")]
        public string WithdrawsSum { get; set; }
        [JsonProperty("cancels_count")]
        public ushort CancelsCount { get; set; }
        [JsonProperty("cancels_sum")]
        public string CancelsSum { get; set; }
        [JsonProperty("rollbacks_count")]
        public ushort RollbacksCount { get; set; }
        [JsonProperty("rollbacks_sum")]
        public string RollbacksSum { get; set; }
        [JsonProperty("corrections_count")]
        public ushort CorrectionsCount { get; set; }
        [JsonProperty("corrections_sum")]
        public string CorrectionsSum { get; set; }
        [JsonProperty("extended_counters")]
        public ExtendedCountersDto ExtendedCounters { get; set; }
    }
}
