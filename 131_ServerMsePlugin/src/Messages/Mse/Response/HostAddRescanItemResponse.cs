using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This response sent by the Host to inform the Fixed Terminal that
    /// an item rescan was successful and it had added the sale line
    /// to the transaction.
    /// </summary>
    [XmlRoot("HostAddRescanItemResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostAddRescanItemResponse : HostAddSaleItemResponse
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HostAddRescanItemResponse"/>.
        /// </summary>
        public HostAddRescanItemResponse()
        {
            
        }
    }
}
