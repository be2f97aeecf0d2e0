/*
 * Extends the shared BalanceResponse with a bonus amount, currency, description and loyalty
 * programs, and exposes the received values read-only through IBalanceResponse30. The decimal
 * BonusAmount is hidden from the serializer and travels as a string attribute via
 * BonusAmounttFormatted, parsed with the invariant culture. Interface members pass fields through,
 * except ElementId, IdentifierData and LoyaltyPrograms, which are wrapped in helper objects.
 */
using System.Xml.Serialization;
using System;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;
using System.Globalization;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot(nameof(BalanceResponse))]
    public class BalanceResponse30 : BalanceResponse, IBalanceResponse30, IMessageWithLoyaltyPrograms
    {
        private IItemDataList identifierItemDataList;

        [XmlIgnore]
        public decimal BonusAmount { get; set; }

        /// <summary>
        /// Денежный эквивалент бонусной оплаты
        /// </summary>
        [XmlAttribute(AttributeName =nameof(BonusAmount))]
        public string BonusAmounttFormatted
        {
            get { return DecimalConverter.ToFormattedAmount(BonusAmount); }
            set { BonusAmount = decimal.Parse(value, CultureInfo.InvariantCulture); }
        }

        /// <summary>
        /// Валюта баланса
        /// </summary>
        [XmlAttribute]
        public string Currency { get; set; }

        /// <summary>
        /// Описание баланса
        /// </summary>
        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// Картсчета-платежные средства
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// A fresh IntRef is built on each access; its lambdas read and write ElementId of this
        /// response.
        /// </summary>
        IIntRef IBalanceResponse30.ElementId => new IntRef(() => ElementId, val => ElementId = val);
        ClientSDK.ErrorCode IBalanceResponse30.ErrorCode => ErrorCode;
        string IBalanceResponse30.ErrorMessage => ErrorMessage;
        string IBalanceResponse30.DeviceLogicalID => DeviceLogicalID;
        string IBalanceResponse30.OperationID => OperationID;
        string IBalanceResponse30.CashierMessage => CashierMessage;
        string IBalanceResponse30.ChequeMessage => ChequeMessage;
        ClientSDK.Card.IResponseCard IBalanceResponse30.Card => Card;
        /// <summary>
        /// Cached after the first non-empty build. When IdentifierData is null or empty it returns
        /// null and tries again on the next access.
        /// </summary>
        IItemDataList IBalanceResponse30.IdentifierData => identifierItemDataList ?? (identifierItemDataList = (IdentifierData == null || IdentifierData.Length == 0) ? null : new ItemDataList(IdentifierData));
        decimal IBalanceResponse30.BonusAmount => BonusAmount;
        string IBalanceResponse30.Currency => Currency;
        string IBalanceResponse30.Description => Description;
        /// <summary>
        /// Each access returns a new list positioned before the first item, so keep the returned
        /// object while iterating with MoveNext.
        /// </summary>
        ILoyaltyProgramList IBalanceResponse30.LoyaltyPrograms => new Infrastructure.LoyaltyProgramList(LoyaltyPrograms);
    }
}
