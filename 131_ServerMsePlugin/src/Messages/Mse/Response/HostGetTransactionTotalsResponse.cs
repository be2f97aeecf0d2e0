using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
     /// <summary>
    /// This class defines a response that is sent to the host that has a request to Get transaction totals.
    /// </summary>
    [XmlRoot("HostGetTransactionTotalsResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostGetTransactionTotalsResponse : HostStartShoppingTripResponse
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HostGetTransactionTotalsResponse"/>.
        /// </summary>
        public HostGetTransactionTotalsResponse()
        {
            
        }
    }
}
