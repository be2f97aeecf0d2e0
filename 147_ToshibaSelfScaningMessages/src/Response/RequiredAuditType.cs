/*
 * Audit requirement returned with a claimed basket, read by member name.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    public enum RequiredAuditType
    {
        [XmlEnum("None")]
        None = 0,

        [XmlEnum("Full")]
        Full = 1,
    }
}
