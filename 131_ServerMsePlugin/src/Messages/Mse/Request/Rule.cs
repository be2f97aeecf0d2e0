using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// SkipExtendedValidation has value 0, so a new BarcodeValidationRule uses it until another
    /// rule is set.
    /// </summary>
    public enum Rule
    {
        /// <summary>
        /// Правило проверки штриф-кода-
        /// SkipExtendedValidation вызывает пропуск расширенной проверки
        /// </summary>
        [XmlEnum("SkipExtendedValidation")]
        SkipExtendedValidation,

        /// <summary>
        /// Правило проевки штрих-кода -
        /// FindAnyValidBarcodeOfItem которое вызывает поиск верного штрихкода
        /// </summary>
        [XmlEnum("FindAnyValidBarcodeOfItem")]
        FindAnyValidBarcodeOfItem
    }
}
