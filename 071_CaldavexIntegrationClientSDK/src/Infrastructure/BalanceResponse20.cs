using System.Collections.Generic;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Ответ на запрос о балансе на карте
    /// </summary>
    [XmlRoot(nameof(BalanceResponse))]
    public class BalanceResponse20 : BalanceResponse
    {
        /// <summary>
        /// Балансы
        /// </summary>
        [XmlArray(ElementName = "Balance")]
        public virtual List<CurBalance> Balances { get; set; }
    }
}
