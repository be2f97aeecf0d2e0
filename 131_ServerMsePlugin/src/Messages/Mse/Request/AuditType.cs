using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// Audit type
    /// </summary>
    public enum AuditType
    {
        /// <summary>
        /// None = host does not need audit with quantities (only results of the sale like the number of items are important)
        /// </summary>
        [XmlEnum("None")]
        None,
        /// <summary>
        /// Partial = host needs audit with quantities, default
        /// </summary>
        [XmlEnum("Partial")]
        Partial,
        /// <summary>
        /// Full = host expects client to generate whole variable content of the audit message
        /// </summary>
        [XmlEnum("Full")]
        Full
    }
}
