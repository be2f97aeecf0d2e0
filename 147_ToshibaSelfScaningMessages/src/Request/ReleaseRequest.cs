/*
 * Release request, carrying only the shared fields under its own root element.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Request
{
    [XmlRoot("ReleaseMSETransactionRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class ReleaseRequest : BaseRequest
    {
    }
}
