using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Правила проверки штрихкода
    /// Задается в запросе на справочную информаию для товара
    /// </summary>
    public class BarcodeValidationRule
    {
        /// <summary>
        /// The rule of barcode validation to be used.
        /// (Value: SkipExtendedValidation will cause the system to skip extended validation.
        /// FindAnyValidBarcodeOfItem will cause the system to find a barcode item that would match the barcode,
        /// but is different as a raw form.)
        /// </summary>
        [XmlElement("Rule")]
        public Rule Rule { get; set; }
    }
}
