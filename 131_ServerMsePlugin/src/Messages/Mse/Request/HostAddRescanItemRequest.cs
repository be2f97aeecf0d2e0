using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// This class defines a request to the host requesting the host
    /// to add the rescan item into the transaction.
    /// </summary>
    [XmlRoot("HostAddRescanItemRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostAddRescanItemRequest : HostStartShoppingTripRequest
    {
        /// <summary>
        /// Raw barcode.
        /// </summary>
        [XmlElement("RawBarcode")]
        public string RawBarcode { get; set; }

        /// <summary>
        /// Application identifiers of the barcode.
        /// </summary>
        [XmlElement("ApplicationIdentifiers")]
        public string ApplicationIdentifiers { get; set; }

        /// <summary>
        /// An integer defining the ordinal number of the item among all the barcodes in the request
        /// </summary>
        [XmlAttribute("Count")]
        public int Count { get; set; }

        /// <summary>
        /// Audit type. (Value: None = host does not need audit with quantities
        /// (only results of the sale like the number of items are important),
        /// Partial = host needs audit with quantities, default,
        /// Full = host expects client to generate whole variable content of the audit message).
        /// </summary>
        [XmlElement("AuditType")]
        public AuditType AuditType { get; set; }
    }
}
