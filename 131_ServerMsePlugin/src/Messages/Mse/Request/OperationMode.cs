using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Selfscanning has value 0, so a new request reports self-scanning mode unless set otherwise.
    /// </summary>
    public enum OperationMode
    {
        /// <summary>
        /// Value: Independent operation. This is default mode.
        /// </summary>
        [XmlEnum("Selfscanning")]
        Selfscanning,

        /// <summary>
        /// Value: Independent operation where which items are barcoded by warehouse employees using mobile devices.
        /// </summary>
        [XmlEnum("OrderPicking")]
        OrderPicking
    }
}
