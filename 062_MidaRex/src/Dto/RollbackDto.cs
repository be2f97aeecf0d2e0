/*
 * Result of a rollback: the cheque header, totals split by payment kind and a link to the printed
 * form. Unlike a sale result, it carries no items.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    public class RollbackDto
    {
        [JsonProperty("header")]
        public ChequeHeaderDto Header { get; set; }

        [JsonProperty("totals")]
        public RollbackTotalsDto Totals { get; set; }

        [JsonProperty("repr")]
        public ReprDto Repr { get; set; }

        /// <summary>
        /// Номер фискального документа отменяемого продажу и автоврат
        /// </summary>
        [JsonProperty("target_num")]
        public int TargetNum { get; set; }
    }
}
