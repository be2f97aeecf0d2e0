using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This response is sent from the Host to acknowledge the cancelling of the transaction.
    /// </summary>
    [XmlRoot("HostCancelShoppingTripResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostCancelShoppingTripResponse : HostStartShoppingTripResponse
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HostCancelShoppingTripResponse"/>.
        /// </summary>
        public HostCancelShoppingTripResponse()
        {
            
        }
    }
}
