using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Request
{
    /// <summary>
    /// This class defines a request that can be sent to host for getting the transaction totals.
    /// </summary>
    [XmlRoot("HostGetTransactionTotalsRequest", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostGetTransactionTotalsRequest : HostStartShoppingTripRequest
    {

    }
}
