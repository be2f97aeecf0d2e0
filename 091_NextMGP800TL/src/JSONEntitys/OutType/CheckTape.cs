/*
 * Reads or writes a receipt record. Its readable property names map to the same F, R, IO and VD
 * keys as Check, with rows of the shared CheckRow type, plus record fields such as Z1, id, UI and
 * no. ReceiptRows and ReceiptType follow the same order as in Check, so the first non-null list
 * among sale, return, cash movement and void rows decides both. Unlike Check, there is no
 * constructor or Add, so every list stays null until it is set or filled by deserialization.
 */
using Newtonsoft.Json;
using NextMGP800TL.JSONEntitys.InType;
using System.Collections.Generic;
using System.Linq;

namespace NextMGP800TL.JSONEntitys.OutType
{
    public class CheckTape
    {
        [JsonIgnore]
        public IList<CheckRow>  ReceiptRows
        {
            get {
                if(this.SaleRows != null) return this.SaleRows;
                if(this.ReturnRows != null) return this.ReturnRows;
                if(this.CashMovementRows != null) return this.CashMovementRows;
                if(this.VoidRows != null) return this.VoidRows;
                return null;
            }
        }

        [JsonIgnore]
        public string ReceiptType
        {
            get
            {
                if (this.SaleRows != null) return "ЧЕК ПРОДАЖИ";
                if (this.ReturnRows != null) return "ЧЕК ВОЗВРАТА";
                if (this.CashMovementRows != null)
                {
                    if (this.CashMovementRows.Any(i => i.CashMovement != null))
                    {
                        // As in Check, the first row holding a CashMovement decides: a sum above 0
                        // gives the first text and anything else gives the second. A cash movement
                        // list without any such row gets the fallback text.
                        if (this.CashMovementRows.FirstOrDefault(i => i.CashMovement != null).CashMovement.sum > 0) return "ДОКУМЕНТ СЛУЖЕБНОГО ВНЕСЕНИЯ ДЕНЕГ";
                        else return "ДОКУМЕНТ СЛУЖЕБНОЙ ВЫДАЧИ ДЕНЕГ";
                    }
                    else return "ЧЕК СЛУЖЕБНОГО ДВИЖЕНИЯ ДЕНЕГ?";
                }
                if (this.VoidRows != null) return "ЧЕК АННУЛИРОВАНИЯ";
                return null;
            }
        }


        [JsonProperty("F", NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> SaleRows { get; set; }

        [JsonProperty("R", NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> ReturnRows { get; set; }

        [JsonProperty("IO", NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> CashMovementRows { get; set; }

        [JsonProperty("VD", NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> VoidRows { get; set; }

        /// <summary>
        /// Declared as IList&lt;object&gt;, so Json.NET fills it with JToken values such as JObject
        /// rather than CheckRow instances.
        /// </summary>
        [JsonProperty("L",NullValueHandling = NullValueHandling.Ignore)]
        public IList<object> LoyaltyItems { get; set; }

        [JsonProperty("Z1",NullValueHandling = NullValueHandling.Ignore)]
        public int? ZReportNumber { get; set; }

        [JsonProperty("datetime",NullValueHandling = NullValueHandling.Ignore)]
        public int? Datetime { get; set; }

        [JsonProperty("id",NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }

        [JsonProperty("UI",NullValueHandling = NullValueHandling.Ignore)]
        public string Uid { get; set; }

        [JsonProperty("oper_id",NullValueHandling = NullValueHandling.Ignore)]
        public int? Oper_id { get; set; }

        [JsonProperty("no",NullValueHandling = NullValueHandling.Ignore)]
        public int? No { get; set; }

        [JsonProperty("Pending",NullValueHandling = NullValueHandling.Ignore)]
        public int? Pending { get; set; }
    }
}
