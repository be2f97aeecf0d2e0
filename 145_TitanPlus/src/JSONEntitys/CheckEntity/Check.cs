using System.Linq;
using Newtonsoft.Json;
using TitanPlus.Enums;
using TitanPlus.JSONEntitys.CheckEntity.CheckRowEntitys;

namespace TitanPlus.JSONEntitys.CheckEntity
{
    /// <summary>
    /// Класс параметров записи внутри чека
    /// </summary>
    public class CheckRow
    {  
        /// <summary>
        /// Записать данные в класс
        /// </summary>
        /// <param name="row">Обьект записи чека</param>
        public void Add(object row)
        {
            // Matches the property whose declared type equals the row's exact runtime type, so a
            // derived type finds no match. A null row throws on GetType. A type with no matching
            // property gives null from FirstOrDefault, and SetValue on it throws. Adding a second
            // row of the same type overwrites the first.
            typeof(CheckRow)
                .GetProperties()
                 .Where(i => i.PropertyType == row.GetType())
                 .FirstOrDefault()
                 .SetValue(this, row, null);
        }

        /// <summary>
        /// Получить значение класса  для записи в чек 
        /// </summary>
        [JsonIgnore]
        public ICheckRowValue Value
        {
            // Returns the first non-null record in the fixed order below, so a row that carries
            // several records exposes only the earliest one. Remark, Barcode and LoyaltyCard are
            // checked last, after all the other records.
            get
            {
                // Проверяем в порядке приоритета 
                if (SaleItem != null) return SaleItem;
                if (Discount != null) return Discount;
                if (Payment != null) return Payment;
                if (CashOperation != null) return CashOperation;
                if (Comment != null) return Comment;
                if (VoidDocument != null) return VoidDocument;
                if (ItemCode != null) return ItemCode;
                if (Remark != null) return Remark;
                if (Barcode != null) return Barcode;
                if (LoyaltyCard != null) return LoyaltyCard;
                return null;
            }
        }

        /// <summary>
        /// Класс записи S (позиция товара\услуги в чеке)
        /// </summary>
        [JsonProperty("S", NullValueHandling = NullValueHandling.Ignore)]
        public SaleItem SaleItem { get; set; }

        /// <summary>
        /// Класс записи D (скидка\надбавка)
        /// </summary>
        [JsonProperty("D", NullValueHandling = NullValueHandling.Ignore)]
        public Discount Discount { get; set; }

        /// <summary>
        /// Класс записи P (итог, сумма чека)
        /// </summary>
        [JsonProperty("P", NullValueHandling = NullValueHandling.Ignore)]
        public Payment Payment { get; set; }

        /// <summary>
        /// Класс записи IO (внесение/снятие/выплата на карту)
        /// </summary>
        [JsonProperty("IO", NullValueHandling = NullValueHandling.Ignore)]
        public CashOperation CashOperation { get; set; }

        /// <summary>
        /// Класс записи C (комментарий)
        /// </summary>
        [JsonProperty("C", NullValueHandling = NullValueHandling.Ignore)]
        public Comment Comment { get; set; }

        /// <summary>
        /// Класс записи N (комментарий с определенными свойствами)
        /// </summary>
        [JsonProperty("N", NullValueHandling = NullValueHandling.Ignore)]
        public Remark Remark { get; set; }

        /// <summary>
        /// Класс записи BC (штрихкод)
        /// </summary>
        [JsonProperty("BC", NullValueHandling = NullValueHandling.Ignore)]
        public Barcode Barcode { get; set; }

        /// <summary>
        /// Класс записи VD (удаление скидки|надбавки)
        /// </summary>
        [JsonProperty("VD", NullValueHandling = NullValueHandling.Ignore)]
        public VoidDocument VoidDocument { get; set; }

        /// <summary>
        /// Класс записи VP (удаление всех платежей)
        /// </summary>
        [JsonProperty("VP", NullValueHandling = NullValueHandling.Ignore)]
        public ItemCode ItemCode { get; set; }

        /// <summary>
        /// Класс записи L (возврат на уровень)
        /// </summary>
        [JsonProperty("L", NullValueHandling = NullValueHandling.Ignore)]
        public LoyaltyCard LoyaltyCard { get; set; }
    }
}

namespace TitanPlus.JSONEntitys.CheckEntity.CheckRowEntitys
{
    /// <summary>
    /// Класс записи S (позиция товара\услуги в чеке)
    /// </summary>
    public class SaleItem : ICheckRowValue
    {
        /// <summary>
        /// A null qty is left out of the JSON rather than written as null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? qty { get; set; }
        /// <summary>
        /// Ignore has no effect on a non-nullable decimal. price is always written, as 0 when it
        /// was never set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal price { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string name { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }
        /// <summary>
        /// Nullable, so it is left out of the JSON unless set. The number sent is not tied to
        /// either TaxType enum here.
        /// </summary>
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
    /// Класс записи D (скидка\надбавка)
    /// </summary>
    public class Discount : ICheckRowValue
    {
        /// <summary>
        /// Every field of this record is nullable. Only the fields that were set appear in the
        /// JSON.
        /// </summary>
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
    /// Класс записи P (итог, сумма чека)
    /// </summary>
    public class Payment : ICheckRowValue
    {
        /// <summary>
        /// Not nullable, so sum is always written, as 0 when it was never set. The nullable no is
        /// left out when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal sum { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }

    /// <summary>
    /// Класс записи IO (внесение/снятие/выплата на карту)
    /// </summary>
    public class CashOperation : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string type { get; set; }
        /// <summary>
        /// Always written, as 0 when it was never set, while type and no are left out when null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal sum { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }

    /// <summary>
    /// Класс записи C (комментарий)
    /// </summary>
    public class Comment : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string cm { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string attr { get; set; }
    }

    /// <summary>
    /// Класс записи N (комментарий с определенными свойствами)
    /// </summary>
    public class Remark : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string cm { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string attr { get; set; }
    }

    /// <summary>
    /// Класс записи BC (штрихкод)
    /// </summary>
    public class Barcode : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? type { get; set; }
        /// <summary>
        /// The JSON key is the property name exactly as spelled here, so renaming the property
        /// changes the key.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? wight { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? height { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? feed { get; set; }
    }

    /// <summary>
    /// Класс записи VD (удаление скидки|надбавки)
    /// </summary>
    public class VoidDocument : ICheckRowValue
    {
        /// <summary>
        /// Not nullable, so no is always written, as 0 when it was never set.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int no { get; set; }
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public decimal? sum { get; set; }
    }

    /// <summary>
    /// Класс записи VP (удаление всех платежей)
    /// </summary>
    public class ItemCode : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string code { get; set; }
    }

    /// <summary>
    /// Класс записи L (возврат на уровень)
    /// </summary>
    public class LoyaltyCard : ICheckRowValue
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public int? no { get; set; }
    }
}
