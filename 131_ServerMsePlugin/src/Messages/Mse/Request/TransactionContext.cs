using System;
using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Both DateTime members serialize in xsd:dateTime form, so BusinessDayDate also carries a time
    /// of day.
    /// </summary>
    public class TransactionContext
    {
        /// <summary>
        /// Уникальный номер транзакции. Генерируется клиентом
        /// </summary>
        [XmlElement("TransactionId")]
        public int TransactionId { get; set; }

        /// <summary>
        /// Дата рабочего дня
        /// </summary>
        [XmlElement("BusinessDayDate")]
        public DateTime BusinessDayDate { get; set; }

        /// <summary>
        /// Дата и время начала транзакции
        /// </summary>
        [XmlElement("TransactionStartDateTime")]
        public DateTime TransactionStartDateTime { get; set; }

        /// <summary>
        /// Идентификатор магазина
        /// </summary>
        [XmlElement("RetailStoreId")]
        public string RetailStoreId { get; set; }
    }
}
