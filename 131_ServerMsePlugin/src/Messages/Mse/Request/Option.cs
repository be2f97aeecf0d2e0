using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// AllBarcodes is the only value, so every ExtendedInformationOption carries it.
    /// </summary>
    public enum Option
    {
        /// <summary>
        /// All matched barcodes should be returned in compact form
        /// </summary>
        [XmlEnum("AllBarcodes")]
        AllBarcodes
    }
}
