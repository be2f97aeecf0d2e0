/*
 * Response to a purchase cancellation: MessageResponse content plus an array of loyalty programs.
 * It is serialized under a CancelPurchaseResponse root and read through ICancelPurchaseResponse30,
 * whose members pass the inherited fields through.
 */
using Caldavex.Integration.ClientSDK.Response;
using System;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Card;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable]
    [XmlRoot("CancelPurchaseResponse")]
    public class CancelPurchaseResponse30 : MessageResponse, ICancelPurchaseResponse30, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Картсчета-платежные средства
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// Each access creates an IntRef whose lambdas read and write ElementId on this response.
        /// </summary>
        IIntRef ICancelPurchaseResponse30.ElementId => new IntRef(() => ElementId, val => ElementId = val);
        ClientSDK.ErrorCode ICancelPurchaseResponse30.ErrorCode => ErrorCode;
        string ICancelPurchaseResponse30.ErrorMessage => ErrorMessage;
        string ICancelPurchaseResponse30.DeviceLogicalID => DeviceLogicalID;
        string ICancelPurchaseResponse30.OperationID => OperationID;
        /// <summary>
        /// A new list on each access, copying the array and starting before its first item.
        /// </summary>
        ILoyaltyProgramList ICancelPurchaseResponse30.LoyaltyPrograms => new Infrastructure.LoyaltyProgramList(LoyaltyPrograms);
    }
}
