/*
 * Finalize reply, carrying only the shared status and identifier fields.
 */
using System.Xml.Serialization;

namespace ToshibaSelfScaning.Messages.Response
{
    [XmlRoot("FinalizeMSETransactionResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class FinalizeResponse : BaseResponse
    {
    }
}
