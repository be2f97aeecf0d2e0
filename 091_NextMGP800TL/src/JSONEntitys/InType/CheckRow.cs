/*
 * Defines the payload classes a receipt row can carry, and CheckRow, which holds one property per
 * payload class under a short JSON key. Add places a payload into the property whose declared type
 * equals the payload's runtime type. Value reads the payloads back in a fixed order and returns
 * the first one that is set. Nullable members are left out of the JSON when null. Non-nullable
 * members such as PaymentValue.sum or SaleItemValue.price are always written, as 0 when unset,
 * because the null setting has nothing to skip for them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

namespace NextMGP800TL.JSONEntitys.InType
{
    public class PaymentValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal sum { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }

    public class NumberedValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }

    /// <summary>
    /// ReceiptType in Check and CheckTape compares this sum with zero: a positive sum picks the
    /// first of its two texts, and zero or a negative sum picks the second.
    /// </summary>
    public class CashMovementValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal sum { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }

    /// <summary>
    /// CommentValue and NoteValue have the same members, but because Add matches exact types, each
    /// one lands only in its own property, Comment or Note.
    /// </summary>
    public class CommentValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string cm { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string attr { get; set; }
    }

    public class NoteValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string cm { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string attr { get; set; }
    }

    public class BarcodeValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? wight { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? height { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? feed { get; set; }                
    }

    /// <summary>
    /// no is non-nullable, so a VoidValue always serializes a number, 0 when unset, while sum is
    /// left out when null.
    /// </summary>
    public class VoidValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int no { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? sum { get; set; }      
    }

    public class ProductCodeValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }    
    }

    public class DiscountValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? sum { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? prc { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? subt { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? all { get; set; }
    }

    /// <summary>
    /// qty, tax, sum, ctype, dep and grp are nullable and drop out of the JSON when unset; name and
    /// code drop out when null.
    /// </summary>
    public class SaleItemValue : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? qty { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal price { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string name { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? tax { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? sum { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? ctype { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? dep { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? grp { get; set; }
    }

    /// <summary>
    /// Each of the ten payload classes above has exactly one property here, so Add never has to
    /// choose between two matches.
    /// </summary>
    public class CheckRow
    {
        public void Add(object row)
        {
            // Matching is by exact runtime type, so a null argument, a derived class or any type
            // without a property here throws a NullReferenceException. Add does not clear other
            // properties, so two calls with different payload types leave both set.
            typeof(CheckRow).GetProperties().Where(i => i.PropertyType == row.GetType()).FirstOrDefault().SetValue(this, row);
        }

        [JsonIgnore]
        public ICheckRowValue Value {
            // Note, Barcode and Loyalty are checked last, after all the other values.
            get {
                // With SaleItem and Barcode both set, this returns SaleItem; the Barcode is still
                // written to JSON but is not reached through Value.
                if (this.SaleItem != null) return this.SaleItem;
                if (this.Discount != null) return this.Discount;
                if (this.Payment != null) return this.Payment;
                if (this.CashMovement != null) return this.CashMovement;
                if (this.Comment != null) return this.Comment;
                if (this.Void != null) return this.Void;
                if (this.ProductCode != null) return this.ProductCode;
                if (this.Note != null) return this.Note;
                if (this.Barcode != null) return this.Barcode;
                if (this.Loyalty != null) return this.Loyalty;
                return null;
            }
        }

        /// <summary>
        /// The keys IO, VD, P and L repeat Check's list names one level lower. When one payload is
        /// set, a row serializes as an object with a single key, such as {"S":{...}}.
        /// </summary>
        [JsonProperty("S", NullValueHandling = NullValueHandling.Ignore)]
        public SaleItemValue SaleItem { get; set; }

        [JsonProperty("D", NullValueHandling = NullValueHandling.Ignore)]
        public DiscountValue Discount { get; set; }

        [JsonProperty("P", NullValueHandling = NullValueHandling.Ignore)]
        public PaymentValue Payment { get; set; }

        [JsonProperty("IO", NullValueHandling = NullValueHandling.Ignore)]
        public CashMovementValue CashMovement { get; set; }

        [JsonProperty("C", NullValueHandling = NullValueHandling.Ignore)]
        public CommentValue Comment { get; set; }

        [JsonProperty("N", NullValueHandling = NullValueHandling.Ignore)]
        public NoteValue Note { get; set; }

        [JsonProperty("BC", NullValueHandling = NullValueHandling.Ignore)]
        public BarcodeValue Barcode { get; set; }

        [JsonProperty("VD", NullValueHandling = NullValueHandling.Ignore)]
        public VoidValue Void { get; set; }

        [JsonProperty("VP", NullValueHandling = NullValueHandling.Ignore)]
        public ProductCodeValue ProductCode { get; set; }

        [JsonProperty("L", NullValueHandling = NullValueHandling.Ignore)]
        public NumberedValue Loyalty { get; set; }
    }   
}
