/*
 * Defines Json.NET shapes for receipt rows and for printer error entries. CheckRow works like a
 * tagged union: each property holds one kind of row payload and ignores nulls. A row with only S
 * set is therefore written as a single-key object {"S":{...}}, and reading such an object leaves
 * every other property null. The value classes carry each payload's fields, and their nullable
 * members let an absent field differ from zero.
 */
using Newtonsoft.Json;

namespace DrabeRen.JSONEntitys
{
    // Строки чека в ответах принтера: ключ записи (S, D, P, IO ...) называет её вид
    public static class CheckEntity
    {
        /// <summary>
        /// Nothing enforces a single payload: setting two properties writes both keys into the same
        /// object, and reading such JSON fills both properties.
        /// </summary>
        public class CheckRow
        {
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public SaleValue S { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public DiscountValue D { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public PaymentValue P { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public CashMovementValue IO { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public CommentValue C { get; set; }
            /// <summary>
            /// C and N share CommentValue, so only the JSON key tells these two rows apart.
            /// </summary>
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public CommentValue N { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public BarcodeValue BC { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public VoidValue VD { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public CodeValue VP { get; set; }
            [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
            public NumberedValue L { get; set; }
        }

        // Позиция товара\услуги
        public class SaleValue
        {
            /// <summary>
            /// These members have no null handling of their own, so an unset qty, tax, sum or other
            /// nullable field is written as null unless the serializer settings drop nulls. price
            /// is always written, and is 0 when unset.
            /// </summary>
            public decimal? qty { get; set; }
            public decimal price { get; set; }
            public string name { get; set; }
            public string code { get; set; }
            public int? tax { get; set; }
            public decimal? sum { get; set; }
            public int? ctype { get; set; }
            public int? dep { get; set; }
            public int? grp { get; set; }
        }

        // Скидка\надбавка
        public class DiscountValue
        {
            public decimal? sum { get; set; }
            public decimal? prc { get; set; }
            public decimal? subt { get; set; }
            public int? all { get; set; }
        }

        // Оплата
        public class PaymentValue
        {
            /// <summary>
            /// sum is non-nullable, so every payment carries one; a missing key reads as 0, while a
            /// missing no stays null.
            /// </summary>
            public decimal sum { get; set; }
            public int? no { get; set; }
        }

        // Служебное внесение/выдача: sum > 0 внесение
        public class CashMovementValue
        {
            public string type { get; set; }
            public decimal sum { get; set; }
            public int? no { get; set; }
        }

        // Комментарий
        public class CommentValue
        {
            public string cm { get; set; }
            public string attr { get; set; }
        }

        public class BarcodeValue
        {
            public string code { get; set; }
            public int? type { get; set; }
            public int? wight { get; set; }
            public int? height { get; set; }
            public int? feed { get; set; }
        }

        // Аннулирование
        public class VoidValue
        {
            /// <summary>
            /// no is non-nullable here, unlike the optional no of PaymentValue, CashMovementValue
            /// and NumberedValue, so a missing key reads as 0.
            /// </summary>
            public int no { get; set; }
            public decimal? sum { get; set; }
        }

        public class CodeValue
        {
            public string code { get; set; }
        }

        public class NumberedValue
        {
            public int? no { get; set; }
        }
    }

    // Ошибки в ответе принтера (массив "err")
    public static class ErrorEntity
    {
        /// <summary>
        /// JsonProperty maps the lowercase JSON keys e and s onto E and S; null E, S or Pays are
        /// left out when written.
        /// </summary>
        public class Err
        {
            // Код ошибки
            [JsonProperty("e", NullValueHandling = NullValueHandling.Ignore)]
            public int? E { get; set; }
            // Текст ошибки
            [JsonProperty("s", NullValueHandling = NullValueHandling.Ignore)]
            public string S { get; set; }
            // Отчёт о суммах по типам оплат
            [JsonProperty("Pays", NullValueHandling = NullValueHandling.Ignore)]
            public System.Collections.Generic.List<PayRep> Pays { get; set; }
        }
    }
}
