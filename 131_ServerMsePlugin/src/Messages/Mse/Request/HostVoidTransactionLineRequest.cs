using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// This request is sent by the Fixed Terminal asking the Host to void/remove a sales line item.
    /// </summary>
    [XmlRoot("HostVoidTransactionLineRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostVoidTransactionLineRequest : HostStartShoppingTripRequest
    {

        /// <summary>
        /// Defines the sale line of the original sale.
        /// </summary>
        [XmlElement("OriginalSaleLine")]
        public SaleLine OriginalSaleLine { get; set; }

        /// <summary>
        /// An integer indicating how many items are desired to be voided.
        /// </summary>
        [XmlElement("VoidCount")]
        public int VoidCount { get; set; }
    }
}
