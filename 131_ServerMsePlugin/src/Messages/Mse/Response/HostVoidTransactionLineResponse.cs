using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This response is sent to the client as an acknowledgement that the sale line was successfully
    /// voided in the transaction
    /// </summary>
    [XmlRoot("HostVoidTransactionLineResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostVoidTransactionLineResponse : HostAddSaleItemResponse
    {
        /// <summary>
        /// The voided item.
        /// </summary>
        [XmlElement("VoidedItem")]
        public Item VoidedItem { get; set; }
    }
}
