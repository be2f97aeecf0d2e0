using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// Alignment type
    /// </summary>
    public enum AlignmentType
    {
        /// <summary>
        /// Left
        /// </summary>
        [XmlEnum("Left")]
        Left,
        /// <summary>
        /// Center
        /// </summary>
        [XmlEnum("Center")]
        Center,
        /// <summary>
        /// Right
        /// </summary>
        [XmlEnum("Right")]
        Right
    }
}
