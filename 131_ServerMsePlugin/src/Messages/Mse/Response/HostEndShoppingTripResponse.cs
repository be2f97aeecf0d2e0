using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This class defines a response that is sent by the Host to communicate the end of the session.
    /// </summary>
    [XmlRoot("HostEndShoppingTripResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostEndShoppingTripResponse : HostStartShoppingTripResponse
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="HostEndShoppingTripResponse"/>.
        /// </summary>
        public HostEndShoppingTripResponse()
        {
            
        }
    }
}
