/*
 * Reuses DirectDiscountResponse under a CalculateResponse root, adding loyalty programs and an
 * optional Balance carried as a string attribute.
 */
using Caldavex.Integration.ClientSDK.Response;
using System;
using System.Globalization;
using System.Xml.Serialization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot("CalculateResponse")]
    public class CalculateResponse30 : DirectDiscountResponse, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Картсчета-платежные средства
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        [XmlAttribute(AttributeName = "Balance")]
        public string BalanceFormatted
        {
            // A null Balance yields a null string, so the serializer omits the Balance attribute.
            get { return Balance == null ? null : DecimalConverter.ToFormattedAmount(Balance.Value); }
            set
            {
                if (value == null)
                {
                    Balance = null;
                    return;
                }
                // Uses the invariant culture, so a dot is the decimal separator; text that is not
                // a number throws.
                Balance = decimal.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        [XmlIgnore]
        public decimal? Balance { get; set; }
    }
}
