/*
 * Release reply, with nothing beyond the shared status and identifier fields.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    [XmlRoot("ReleaseMSETransactionResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class ReleaseResponse : BaseResponse
    {
    }
}
