/*
 * One receipt line in the form shared by sales, money backs and orders. Price, quantity, discount,
 * markup and tax rate are strings, so number formatting happens before serialization. Id, name,
 * code, price and quantity are always written; the remaining fields are omitted when null.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    /// <summary>
    /// Позиция чека; суммы и количество строками
    /// </summary>
    class ItemDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("dfs_code", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DfsCode { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Code is a free-form key/value map rather than a single value; a null map is written as
        /// JSON null because this property has no ignore rule.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("code")]
        public Dictionary<string, object> Code { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("price")]
        public string Price { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("quantity")]
        public string Quantity { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("discount", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Discount { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("markup", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Markup { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("tax_rate", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string TaxRate { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("section", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ItemSectionDto Section { get; set; }
    }
}
