/*
 * Groups one report's counters: sales, rollbacks and money backs use PayQtySumCounterDto and so
 * carry card, cash and other amounts, while the rest carry only count and sum. Marking counters
 * come in si and ukz pairs for the plain, refund and rollback cases, and additional holds the
 * third_party rollback and total.
 */
namespace JalveVik.Dto
{
    class ReportCounterDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("additional")]
        public AdditionalReportCounterDto Additional { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("client_withdraws")]
        public QtySumCounterDto ClientWithdraws { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("deposits")]
        public QtySumCounterDto Deposits { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("marking_si")]
        public QtySumCounterDto MarkingSi { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("marking_ukz")]
        public QtySumCounterDto MarkingUkz { get; set; }

        /// <summary>
        /// These three deserialise into the subclass; a plain QtySumCounterDto member would drop
        /// the card, cash and other keys.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("money_backs")]
        public PayQtySumCounterDto MoneyBacks { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("rollbacks")]
        public PayQtySumCounterDto Rollbacks { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("sales")]
        public PayQtySumCounterDto Sales { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("si_refund")]
        public QtySumCounterDto SiRefund { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ukz_refund")]
        public QtySumCounterDto UkzRefund { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("si_rollback")]
        public QtySumCounterDto SiRollback { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("ukz_rollback")]
        public QtySumCounterDto UkzRollback { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("withdraws")]
        public QtySumCounterDto Withdraws { get; set; }
    }
}
