using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// The transaction carried by shopping-trip requests.
    /// </summary>
    public class Transaction
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="Transaction"/>.
        /// </summary>
        public Transaction()
        {
            // The list starts empty. Because of XmlElement, each sale line is a repeated SaleLines
            // element directly under Transaction, with no wrapper.
            SaleLines = new List<SaleLine>();
        }

        /// <summary>
        /// Информация о транзакции
        /// </summary>
        [XmlElement("TransactionContext")]
        public TransactionContext TransactionContext { get; set; }

        /// <summary>
        /// Информация о номенкулатуре
        /// </summary>
        [XmlElement("SaleLines")]
        public List<SaleLine> SaleLines { get; set; }
    }
}
