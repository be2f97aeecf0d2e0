/*
 * Deserializes a CancelOperationResponse element, adds the CancelOperationId attribute, and
 * exposes the inherited ElementId through a lambda-backed wrapper.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("CancelOperationResponse")]
    public class CancelOperationResponse30 : CancelResponse, ICancelOperationResponse30
    {
        [XmlAttribute]
        public string CancelOperationId { get; set; }

        IIntRef ICancelOperationResponse30.ElementId => new IntRef(() => ElementId, val => ElementId = val);
    }
}
