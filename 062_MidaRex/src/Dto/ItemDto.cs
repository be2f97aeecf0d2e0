/*
 * Maps one receipt item for the service; price, quantity, discount and markup travel as strings,
 * and only discount, markup and section are left out when null.
 */
using System.Collections.Generic;
using MidaRex.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MidaRex.Dto
{
    /// <summary>
    /// Позиция чека; суммы и количество строками
    /// </summary>
    public class ItemDto
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Keyed by CodeType; ServiceEnumConverter writes each key by the first declared name of
        /// its value and hands the object values to the serializer, so the values may be of mixed
        /// types.
        /// </summary>
        [JsonProperty("code")]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public Dictionary<CodeType, object> Code { get; set; }

        [JsonProperty("price")]
        public string Price { get; set; }

        [JsonProperty("quantity")]
        public string Quantity { get; set; }

        [JsonProperty("discount", NullValueHandling = NullValueHandling.Ignore)]
        public string Discount { get; set; }

        [JsonProperty("markup", NullValueHandling = NullValueHandling.Ignore)]
        public string Markup { get; set; }

        /// <summary>
        /// There is no NullValueHandling here, so a null tax rate is still written as tax_rate:
        /// null.
        /// </summary>
        [JsonProperty("tax_rate")]
        [JsonConverter(typeof(ServiceEnumConverter))]
        public TaxRateType? TaxRate { get; set; }

        [JsonProperty("section", NullValueHandling = NullValueHandling.Ignore)]
        public ItemSectionDto Section { get; set; }
    }

    /// <summary>
    /// The section code is an unsigned int, not nullable, so a section object always carries a
    /// code; the whole section is dropped when it is null.
    /// </summary>
    public class ItemSectionDto
    {
        [JsonProperty("code")]
        public uint Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
