using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// This class defines a request to add a item to the shopping trip.
    /// </summary>
    [XmlRoot("HostAddSaleItemRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostAddSaleItemRequest : HostStartShoppingTripRequest
    {
        /// <summary>
        /// Item sequence number to be added.
        /// If the AddSaleItem is a speculatable approved repeat,
        /// an incremented counter in respect to previous sale line should be used.
        /// </summary>
        [XmlElement("SequenceNumber")]
        public int SequenceNumber { get; set; }

        /// <summary>
        /// Raw barcode. Separates application data from raw barcode data.
        /// </summary>
        [XmlElement("RawBarcode")]
        public string RawBarcode { get; set; }

        /// <summary>
        /// This is a new field in mse 5.0 and does not exist in mse before 5.0
        /// This is a string that identifies the application identifiers
        /// (separated by "|") which decode field values of the barcode.
        /// Deprecated, further decoding should be performed by the host.
        /// </summary>
        [XmlElement("ApplicationIdentifiers")]
        public string ApplicationIdentifiers { get; set; }

        /// <summary>
        /// This field is deprecated in mse 5.0.
        /// An integer defining the ordinal number of the item among all the barcodes in the request
        /// </summary>
        [XmlAttribute("Count")]
        public int Count { get; set; }
    }
}
