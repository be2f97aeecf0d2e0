/*
 * Holds one receipt as seven optional row lists. The constructor starts only the list named by the
 * CheckType, as an empty list, and leaves the rest null. Add appends to that same list, finding
 * the property by name through reflection. ReceiptType and ReceiptRows read the first non-null
 * list among F, R, IO and VD, so a check built with P, L or O yields null from both. Null lists
 * are left out of the JSON, so only the started list's key is written.
 */
using NextMGP800TL.JSONEntitys.InType;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace NextMGP800TL.JSONEntitys.InType
{
    public class Check
    {
        CheckType _checkType;

        public Check(CheckType checkType)
        {
            _checkType = checkType;
            // Each CheckType name has a matching property here; a name without one would make
            // FirstOrDefault return null and SetValue throw.
            typeof(Check).GetProperties().Where(i => i.Name == _checkType.ToString()).FirstOrDefault().SetValue(this, new List<CheckRow>());
        }

        [Newtonsoft.Json.JsonIgnore]
        public string ReceiptType
        {
            get
            {
                if (this.F != null) return "ЧЕК ПРОДАЖИ";
                if (this.R != null) return "ЧЕК ВОЗВРАТА";
                if (this.IO != null)
                {
                    if (this.IO.Any(i => i.CashMovement != null))
                    {
                        // Only the first row carrying a CashMovement decides the text: a sum of 50
                        // picks the first text, and a sum of 0 or below picks the second.
                        if (this.IO.FirstOrDefault(i => i.CashMovement != null).CashMovement.sum > 0) return "ДОКУМЕНТ СЛУЖЕБНОГО ВНЕСЕНИЯ ДЕНЕГ";
                        else return "ДОКУМЕНТ СЛУЖЕБНОЙ ВЫДАЧИ ДЕНЕГ";
                    }
                    else return "ЧЕК СЛУЖЕБНОГО ДВИЖЕНИЯ ДЕНЕГ?";
                }
                if (this.VD != null) return "ЧЕК АННУЛИРОВАНИЯ";
                return null;
            }
        }

        

        [Newtonsoft.Json.JsonIgnore]
        public IList<CheckRow> ReceiptRows
        {
            get
            {
                if (this.F != null) return this.F;
                if (this.R != null) return this.R;
                if (this.IO != null) return this.IO;
                if (this.VD != null) return this.VD;
                return null;
            }
        }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> F { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> R { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> IO { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> VD { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> P { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> L { get; set; }

        [Newtonsoft.Json.JsonProperty(NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public IList<CheckRow> O { get; set; }


        public void Add(ICheckRowValue value)
        {
            var fp = typeof(Check).GetProperties().Where(i => i.Name == _checkType.ToString()).FirstOrDefault();
            // The copy is stored back below, so a list reference taken from the property before
            // Add does not see the new row.
            var list = new List<CheckRow>(fp.GetValue(this) as List<CheckRow>);
            var row = new CheckRow();
            row.Add(value);
            list.Add(row);
            fp.SetValue(this, list);
        }
    }
}
