using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Итоговая информация по транзакции
    /// </summary>
    public class TransactionTotals
    {
        /// <summary>
        /// Общая сумма транзакции
        /// </summary>
        [XmlElement("TotalDisplayAmount")]
        public decimal TotalDisplayAmount { get; set; }

        /// <summary>
        /// Сумма скидки за транзакцию
        /// </summary>
        [XmlElement("DiscountDisplayAmount")]
        public decimal DiscountDisplayAmount { get; set; }

        /// <summary>
        /// Кол-во товара в транзакции. Здесь содержится сумма по всем номенклатурам
        /// </summary>
        [XmlElement("NumberOfItems")]
        public int NumberOfItems { get; set; }
    }
}
