/*
 * Request that claims the pending transaction and gets its basket back; it adds operator, till and
 * profit centre fields to the shared request fields.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    [XmlRoot("ClaimMSETransactionRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class ClaimRequest : BaseRequest
    {
        public ClaimRequest()
            : base()
        {
            TrainingMode = false;
        }

        /// <summary>
        /// Properties without an attribute are written as elements named after the property.
        /// </summary>
        public long PosTransactionId { get; set; }

        public string OperatorId { get; set; }

        public string OperatorName { get; set; }

        public string TillId { get; set; }

        public bool TrainingMode { get; set; }

        public string ProfitCenterId { get; set; }

        public string ProfitCenterName { get; set; }
    }
}
