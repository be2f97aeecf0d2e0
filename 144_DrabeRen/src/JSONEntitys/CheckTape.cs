/*
 * Holds one receipt reply deserialized with Newtonsoft.Json, where the rows arrive under one of
 * four keys: F, R, IO or VD. Two computed properties, marked JsonIgnore, read whichever list is
 * present. Both test the lists in the same order, F, R, IO, VD, so a reply carrying several lists
 * is read through the first non-null one. That keeps the rows and the label consistent with each
 * other. CheckRow comes from CheckEntity through the static using.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using static DrabeRen.JSONEntitys.CheckEntity;

namespace DrabeRen.JSONEntitys
{
    // Ответы от принтера на запросы о текущем чеке
    public class CheckTape
    {
        /// <summary>
        /// Excluded from JSON, so it is computed on each read and never written back. It returns
        /// the stored list itself, so changes made through it change that property.
        /// </summary>
        [JsonIgnore]
        public IList<CheckRow> ReceiptRows
        {
            get
            {
                // A non-null but empty F still wins here, so a reply with F as an empty array and
                // a filled R yields zero rows.
                if (F != null)
                    return F;
                if (R != null)
                    return R;
                if (IO != null)
                    return IO;
                if (VD != null)
                    return VD;
                // Null when none of the four lists was present, so callers must check before
                // iterating.
                return null;
            }
        }
        [JsonIgnore]
        public string ReceiptType
        {
            // Must keep the same test order as ReceiptRows, or the label could describe a
            // different list than the rows returned.
            get
            {
                if (F != null)
                    return "ЧЕК ПРОДАЖИ";
                if (R != null)
                    return "ЧЕК ВОЗВРАТА";
                // For IO the label depends on the rows. An empty list, or one where no row carries
                // IO, falls through to the generic label ending in a question mark.
                if (IO != null)
                {
                    // Служебное внесение/выдача средств
                    if (IO.Any(i => i.IO != null))
                    {
                        // Only the first row that carries IO is read; a
                        // positive sum means deposit, zero or negative means withdrawal.
                        if (IO.First(i => i.IO != null).IO.sum > 0)  // Проверяем первый елемент с IO
                            return "ДОКУМЕНТ СЛУЖЕБНОГО ВНЕСЕНИЯ ДЕНЕГ";
                        else
                            return "ДОКУМЕНТ СЛУЖЕБНОЙ ВЫДАЧИ ДЕНЕГ";
                    }
                    else
                        return "ЧЕК СЛУЖЕБНОГО ДВИЖЕНИЯ ДЕНЕГ?";
                }
                    
                if (VD != null)
                    return "ЧЕК АННУЛИРОВАНИЯ";
                // Null in the same case where ReceiptRows is null.
                return null;
            }
        }
        /// <summary>
        ///    Строки чека продажи
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> F { get; set; }
        /// <summary>
        ///    Массив строк чека
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> R { get; set; }
        /// <summary>
        ///    Служебное внесение/выдача средств
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> IO { get; set; }
        /// <summary>
        ///    ЧЕК АННУЛИРОВАНИЯ
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public IList<CheckRow> VD { get; set; }
        /// <summary>
        ///     Обрамление
        /// </summary>
        [JsonProperty("L", NullValueHandling = NullValueHandling.Ignore)]
        public IList<object> L { get; set; }
        /// <summary>
        /// The remaining fields are nullable, so a key the printer omits stays null rather than 0.
        /// </summary>
        [JsonProperty("Z1", NullValueHandling = NullValueHandling.Ignore)]
        public int? Z1 { get; set; }
        /// <summary>
        /// Held as a raw integer, not a DateTime; no conversion happens in this class.
        /// </summary>
        [JsonProperty("datetime", NullValueHandling = NullValueHandling.Ignore)]
        public int? Datetime { get; set; }
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Id { get; set; }
        [JsonProperty("UI", NullValueHandling = NullValueHandling.Ignore)]
        public string UI { get; set; }
        [JsonProperty("oper_id", NullValueHandling = NullValueHandling.Ignore)]
        public int? Oper_id { get; set; }       
        [JsonProperty("no",NullValueHandling = NullValueHandling.Ignore)]
        public int? No { get; set; }
        [JsonProperty("Pending", NullValueHandling = NullValueHandling.Ignore)]
        public int? Pending { get; set; }
    }
}
