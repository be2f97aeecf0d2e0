/*
 * Confirm-purchase response that is deserialized from XML and read through an interface mirroring
 * the inherited fields. The element id is handed out as a wrapper over getter and setter lambdas.
 * The loyalty program array is wrapped in a new list on each read.
 */
using System;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK.Card;
using Caldavex.Integration.ClientSDK.Cheque;
using Caldavex.Integration.ClientSDK.Common;
using Caldavex.Integration.ClientSDK.Response;

namespace Caldavex.Integration.ClientSDK.Infrastructure
{
    [Serializable()]
    [XmlRoot("ConfirmPurchaseResponse")]
    public class ConfirmPurchaseResponse30 : MessageResponse, IConfirmPurchaseResponse30, IMessageWithLoyaltyPrograms
    {
        /// <summary>
        /// Информация о заданиях лояльности
        /// </summary>
        [XmlArrayItem("LoyaltyProgram")]
        public LoyaltyProgramInfo[] LoyaltyPrograms { get; set; }

        /// <summary>
        /// Each read makes a new wrapper whose delegates read and write ElementId on this object,
        /// so a write through it changes the response itself.
        /// </summary>
        IIntRef IConfirmPurchaseResponse30.ElementId
        {
            get
            {
                return new IntRef(() => ElementId, (val) => ElementId = val);
            }
        }

        ErrorCode IConfirmPurchaseResponse30.ErrorCode
        {
            get { return ErrorCode; }
        }

        string IConfirmPurchaseResponse30.ErrorMessage
        {
            get
            {
                return ErrorMessage;
            }
        }

        string IConfirmPurchaseResponse30.DeviceLogicalID
        {
            get
            {
                return DeviceLogicalID;
            }
        }

        string IConfirmPurchaseResponse30.OperationID
        {
            get
            {
                return OperationID;
            }
        }

        ILoyaltyProgramList IConfirmPurchaseResponse30.LoyaltyPrograms
        {
            get
            {
                // A new list is built on every access from the current array, which is null when
                // the XML had no loyalty program items.
                return new LoyaltyProgramList(LoyaltyPrograms);
            }
        }
    }
}
