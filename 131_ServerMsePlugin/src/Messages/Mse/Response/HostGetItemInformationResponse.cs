using System.Collections.Generic;
using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This class defines a response with item information.
    /// </summary>
    [XmlRoot("HostGetItemInformationResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostGetItemInformationResponse : HostAddSaleItemResponse
    {
        /// <summary>
        /// Possible synonym barcodes of the item.
        /// </summary>
        [XmlElement("ItemSynonyms")]
        public List<string> ItemSynonyms { get; set; }
    }
}
