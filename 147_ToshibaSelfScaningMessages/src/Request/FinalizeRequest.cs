/*
 * Finalize request, carrying only the shared fields under its own root element name.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    [XmlRoot("FinalizeMSETransactionRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class FinalizeRequest : BaseRequest
    {
    }
}
