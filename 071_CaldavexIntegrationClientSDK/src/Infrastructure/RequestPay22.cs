/*
 * One payment line of a discount request, serialized as a Pay element whose Amount is optional and
 * kept as text in the XML.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Request;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    /// <summary>
    /// Параметры расчетов
    /// </summary>
    [Serializable]
    [XmlRoot("Pay")]
    public class RequestPay22 : IPurchasePay
    {
        [XmlAttribute]
        public string Info { get; set; }
        [XmlAttribute]
        public string Type { get; set; }
        [XmlIgnore]
        public decimal? AmountVal { get; set; }
        [XmlAttribute]
        public string Amount
        {
            get { return AmountVal?.ToString(CultureInfo.InvariantCulture); }
            set
            {
                if (value == null)
                {
                    AmountVal = null;
                    return;
                }
                // Uses the invariant culture: a dot separates decimals and a comma is taken as a
                // group separator, so 12,50 parses as 1250.
                AmountVal = decimal.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Setting through IPurchasePay always makes AmountVal non-null.
        /// </summary>
        decimal IPurchasePay.Amount { set { AmountVal = value; } }
        string IPurchasePay.Info { set { Info = value; } }
        string IPurchasePay.Type { set { Type = value; } }
    }
}
