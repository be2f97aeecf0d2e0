namespace SetOmniDiscount.Configuration {
    using System.Collections.Generic;
    using System.Xml.Serialization;

    /// <summary>
    /// Настройки модуля SetOmni (XML в двоичном параметре профиля кассы):
    /// &lt;Configuration&gt;&lt;Item Type="UrlSetPresentCards" Value="http://..." /&gt;...&lt;/Configuration&gt;
    /// </summary>
    [XmlRoot("Configuration")]
    public class Configuration {
        [XmlElement("Item")]
        public List<ConfigurationItem> Items { get; set; } = new List<ConfigurationItem>();

        /// <summary>
        /// Значение настройки; не задана - пустая строка.
        /// </summary>
        public string GetValue(ItemType type) {
            foreach (ConfigurationItem item in Items) {
                if (item.Type == type) {
                    return item.Value ?? string.Empty;
                }
            }
            return string.Empty;
        }
    }

    /// <summary>
    /// Одна настройка модуля.
    /// </summary>
    public class ConfigurationItem {
        [XmlAttribute("Type")]
        public ItemType Type { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    /// <summary>
    /// Настройки модуля SetOmni.
    /// </summary>
    public enum ItemType {
        /// <summary>Адрес сервиса покупок (бонусы) SetOmni.</summary>
        UrlSetOmni,
        /// <summary>Адрес сервиса дисконтных карт.</summary>
        UrlSetDiscountCards,
        /// <summary>Адрес сервиса подарочных карт.</summary>
        UrlSetPresentCards,
        /// <summary>Шаблон номера подарочной карты (пусто - любой код).</summary>
        RegexPresentCards
    }
}
