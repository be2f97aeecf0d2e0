/*
 * Holds the shift report counters for one currency, since ReportDto keys them by currency. Each
 * operation kind holds a count and a sum. Sales, rollbacks and money-backs use the subclass that
 * adds a cash, card and other split. Codes labelled si and ukz have separate counters, including
 * refund and rollback ones, and third-party figures sit under additional.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    public class ReportCounterDto
    {
        [JsonProperty("additional")]
        public AdditionalReportCounterDto Additional { get; set; }

        [JsonProperty("client_withdraws")]
        public QtySumCounterDto ClientWithdraws { get; set; }

        [JsonProperty("deposits")]
        public QtySumCounterDto Deposits { get; set; }

        [JsonProperty("marking_si")]
        public QtySumCounterDto MarkingSi { get; set; }

        [JsonProperty("marking_ukz")]
        public QtySumCounterDto MarkingUkz { get; set; }

        [JsonProperty("money_backs")]
        public PayQtySumCounterDto MoneyBacks { get; set; }

        [JsonProperty("rollbacks")]
        public PayQtySumCounterDto Rollbacks { get; set; }

        [JsonProperty("sales")]
        public PayQtySumCounterDto Sales { get; set; }

        [JsonProperty("si_refund")]
        public QtySumCounterDto SiRefund { get; set; }

        [JsonProperty("ukz_refund")]
        public QtySumCounterDto UkzRefund { get; set; }

        [JsonProperty("si_rollback")]
        public QtySumCounterDto SiRollback { get; set; }

        [JsonProperty("ukz_rollback")]
        public QtySumCounterDto UkzRollback { get; set; }

        [JsonProperty("withdraws")]
        public QtySumCounterDto Withdraws { get; set; }
    }

    /// <summary>
    /// Extra counters; the only group it holds is the third-party one.
    /// </summary>
    public class AdditionalReportCounterDto
    {
        [JsonProperty("third_party")]
        public ThirdPartyAdditionalReportCounterDto ThirdParty { get; set; }
    }

    /// <summary>
    /// Third-party counters for rollbacks and an overall total, each a count and a sum.
    /// </summary>
    public class ThirdPartyAdditionalReportCounterDto
    {
        [JsonProperty("rollback")]
        public QtySumCounterDto Rollback { get; set; }

        [JsonProperty("total")]
        public QtySumCounterDto Total { get; set; }
    }

    public class QtySumCounterDto
    {
        /// <summary>
        /// A ushort, so a count above 65535 cannot be held.
        /// </summary>
        [JsonProperty("count")]
        public ushort Count { get; set; }

        /// <summary>
        /// Kept as a string, so the amount keeps the server's decimal text and no rounding happens
        /// in this class.
        /// </summary>
        [JsonProperty("sum")]
        public string Sum { get; set; }
    }

    /// <summary>
    /// Adds the cash, card and other parts; the inherited count and sum still give the whole
    /// counter.
    /// </summary>
    public class PayQtySumCounterDto : QtySumCounterDto
    {
        [JsonProperty("card")]
        public string Card { get; set; }

        [JsonProperty("cash")]
        public string Cash { get; set; }

        [JsonProperty("other")]
        public string Other { get; set; }
    }
}
