using System.Xml.Serialization;

namespace ServerMsePlugin.Messages.Mse.Response
{
    /// <summary>
    /// This class defines a response to the host indicating the status of the Start Transaction payload from
    /// the host.
    /// </summary>
    [XmlRoot("HostStartShoppingTripResponse", Namespace = "http://www.toshiba-eu.com/2013/service/mse")]
    public class HostStartShoppingTripResponse : BaseResponse
    {
        /// <summary>
        /// Итоговая информация по транзакции
        /// </summary>
        [XmlElement("TransactionTotals")]
        public TransactionTotals TransactionTotals { get; set; }
    }
}
