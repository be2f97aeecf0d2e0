/*
 * Claim reply: the shared status fields plus the audit requirement and the basket lines, each
 * BasketItems element read as one list entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    using System.Xml;

    [XmlRoot("ClaimMSETransactionResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class ClaimResponse :BaseResponse
    {
        [XmlElement("RequiredAuditType")]
        public RequiredAuditType RequiredAuditType { get; set; }

        [XmlElement("BasketItems")]
        public List<BasketItem> BasketItems { get; set; }
    }
}
