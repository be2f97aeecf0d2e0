using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Отправляется в ответ на HostAddSaleItemRequest
    /// </summary>
    [XmlRoot("HostAddSaleItemResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostAddSaleItemResponse : BaseResponse
    {
        /// <summary>
        /// Итоговая информация по транзакции
        /// </summary>
        [XmlElement("TransactionTotals")]
        public TransactionTotals TransactionTotals { get; set; }

        /// <summary>
        /// Информация о товаре
        /// </summary>
        [XmlElement("Item")]
        public Item Item { get; set; }

        /// <summary>
        /// Статус товара
        /// </summary>
        [XmlElement("ItemStatus")]
        public ItemStatus ItemStatus { get; set; }
    }
}
