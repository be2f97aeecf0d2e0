/*
 * Deposit response read from XML and used through IDepositResponse. Plain values pass straight
 * through from the inherited fields. Numeric ids come back as wrappers whose lambdas read and
 * write this object. Identifier data is wrapped once and cached in a private field, while loyalty
 * programs are wrapped again on every read.
 */
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [XmlRoot("DepositResponse")]
    public class DepositResponse30 : DepositResponse, IDepositResponse, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Cache for the wrapped identifier data. It stays null while there is no data, so that
        /// check runs again on every read.
        /// </summary>
        private IItemDataList identifierItemDataList = null;

        /// <summary>
        /// Информация о заданиях лояльности
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// Every access creates a fresh wrapper, and setting its value updates TransactionID on
        /// this response.
        /// </summary>
        ILongRef IDepositResponse.TransactionID
        {
            get
            {
                return new LongRef(() => TransactionID, (val) => TransactionID = val);
            }
        }

        IIntRef IDepositResponse.AuthCode
        {
            get
            {
                return new IntRef(() => AuthCode, (val) => AuthCode = val);
            }
        }

        IIntRef IDepositResponse.ElementId
        {
            get
            {
                return new IntRef(() => ElementId, (val) => ElementId = val);
            }
        }

        ErrorCode IDepositResponse.ErrorCode
        {
            get { return ErrorCode; }
        }

        string IDepositResponse.ErrorMessage
        {
            get
            {
                return ErrorMessage;
            }
        }

        string IDepositResponse.DeviceLogicalID
        {
            get
            {
                return DeviceLogicalID;
            }
        }

        string IDepositResponse.OperationID
        {
            get
            {
                return OperationID;
            }
        }

        string IDepositResponse.CashierMessage
        {
            get
            {
                return CashierMessage;
            }
        }

        string IDepositResponse.ChequeMessage
        {
            get
            {
                return ChequeMessage;
            }
        }

        IResponseCard IDepositResponse.Card
        {
            get
            {
                return Card;
            }
        }

        IItemDataList IDepositResponse.IdentifierData
        {
            get
            {
                // Null or zero-length data yields null rather than an empty list. Otherwise the
                // first wrapper is kept, so assigning a new IdentifierData array afterwards does
                // not change what this returns.
                if (identifierItemDataList == null)
                    identifierItemDataList = (IdentifierData == null || IdentifierData.Length == 0) ? null : new ItemDataList(IdentifierData);
                return identifierItemDataList;
            }
        }

        ILoyaltyProgramList IDepositResponse.LoyaltyPrograms
        {
            get
            {
                // Not cached, unlike identifier data: each read builds a new list over the array
                // assigned at that moment.
                return new LoyaltyProgramList(LoyaltyPrograms);
            }
        }
    }
}
