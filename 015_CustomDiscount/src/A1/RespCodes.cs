using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace CustomDiscount.A1
{

    /// <summary>
    /// Ответ со списком кодов
    /// </summary>
    public class RespCodes
    {
        /// <summary>
        /// Список кодов
        /// </summary>
        [JsonProperty("codes")]
        public List<RespCodeInfo> Codes { get; set; }
    }

    /// <summary>
    /// Информация о коде маркировки
    /// </summary>
    public class RespCodeInfo
    {
        /// <summary>
        /// Код маркировки
        /// </summary>
        [JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// Gtin
        /// Gtin Разделитель Код маркировки GS GTIN GS | Код маркировки
        /// </summary>
        [JsonProperty("gtin")]
        public string Gtin { get; set; }

        /// <summary>
        /// Группа
        /// Группа Группа1 Группа2 Группа3 ²
        /// </summary>
        [JsonProperty("group")]
        public string Group { get; set; }

        /// <summary>
        /// Валиден: Операция/продажа разрешена
        /// true | false
        /// </summary>
        [JsonProperty("valid")]
        public bool? Valid { get; set; }

        /// <summary>
        /// Найден
        /// true | false
        /// </summary>
        [JsonProperty("found")]
        public bool? Found { get; set; }

        /// <summary>
        /// Товар выпущен в обращение
        /// 3 | 1 | 5 | 7 | 9
        /// </summary>
        [JsonProperty("markedGoodsStatus")]
        public int? MarkedGoodsStatus { get; set; }

        /// <summary>
        /// Фактический вес единицы товара в режиме продажи весового товара
        /// 443
        /// </summary>
        [JsonProperty("productWeight")]
        public string ProductWeightStr { get; set; }
        /// <summary>
        /// Computed from ProductWeightStr and never serialized. " 443 " gives 443, while "",
        /// whitespace or "44.3" give null.
        /// </summary>
        [JsonIgnore]
        public int? ProductWeight
        {
            get
            {
                // Trimming before the empty check makes a whitespace-only value count as absent.
                if (!string.IsNullOrEmpty(ProductWeightStr?.Trim()) &&
                    int.TryParse(ProductWeightStr.Trim(), out var tmp)) return tmp;
                return null;
            }
        }

        /// <summary>
        /// Дата изготовления
        /// 2020-10-05
        /// </summary>
        [JsonProperty("makeDate")]
        public string MakeDateStr { get; set; }
        [JsonIgnore]
        public DateTime? MakeDate
        {
            get
            {
                // Only the exact yyyy-MM-dd form parses. "2020-10-05" gives 5 Oct 2020 with Kind
                // Unspecified, while "05.10.2020" gives null.
                if (!string.IsNullOrEmpty(MakeDateStr?.Trim()) &&
                    DateTime.TryParseExact(MakeDateStr.Trim(), "yyyy-MM-dd",
                                           null, DateTimeStyles.None, out var tmp)) return tmp;
                return null;
            }
        }

        /// <summary>
        /// Срок годности
        /// 2019-12-20
        /// </summary>
        [JsonProperty("expirationDate")]
        public string ExpirationDateStr { get; set; }
        [JsonIgnore]
        public DateTime? ExpirationDate
        {
            get
            {
                // Same rule as MakeDate: exact yyyy-MM-dd, otherwise null.
                if (!string.IsNullOrEmpty(ExpirationDateStr?.Trim()) &&
                    DateTime.TryParseExact(ExpirationDateStr.Trim(),"yyyy-MM-dd",
                                           null, DateTimeStyles.None, out var tmp)) return tmp;
                return null;
            }
        }
    }
}
