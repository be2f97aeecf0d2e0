/*
 * Feeds cashier messages into the cash-desk message center. When a watched event fires with a
 * receipt in its parameters, CheckEvent reads lists of message fragments from the receipt's
 * environment, joins them, and passes the text to CaldavexHelper.GetMessages to build MessageInfo
 * entries. System messages are read only at the end of payment, while ordinary cashier messages
 * are read on any watched event. The other members supply the fixed identity, the subsystem
 * descriptions and an empty set of bottom-line events.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.Globals.CashDesk;
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System.Collections;
using QuaneRen.Globals.Units;
using System.Linq;

namespace Caldavex
{
    public class CaldavexCashierMessageCenterClient : MessageCenterClient<CaldavexCashierMessageCenterClient.MessageParam>, ICashDeskMessageClient
    {
        /// <summary>
        /// A new dictionary is built on each read, naming the payment window, the receipt print and
        /// the secondary print, each with the same description text.
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "PaymentWindow", "Условие и текст будет получен от Caldavex" },
                    { "ReceiptPrint", "Условие и текст будет получен от Caldavex" },
                    { "ReceiptSecondaryPrint", "Условие и текст будет получен от Caldavex" }
                };
            }
        }

        public override Guid ClientId
        {
            get { return new Guid("{C743E93A-F223-4AD0-BD70-CB55C3136218}"); }
        }

        public string ClientName
        {
            get { return "Caldavex Сообщения кассиру"; }
        }

        /// <summary>
        /// No events are listed here, so the returned array is empty.
        /// </summary>
        protected override CashDeskEvents[] BottomLineEvents
        {
            get
            {
                return new CashDeskEvents[] { };
            }
        }

        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode)
        {
            List<MessageInfo> result = new List<MessageInfo>();

            // The event must be one of those configured for the message and the parameters must
            // carry a receipt, or nothing is returned; results keep system messages ahead of
            // cashier messages.
            if (new List<CashDeskEvents>(events).Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;

                if (eventCode == CashDeskEvents.ReceiptPaymentEnd && receipt != null && receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCashierSystemMessages))
                {
                    // The environment entry is cast to List<string>, and its fragments are joined
                    // with no separator, so any line breaks must already be inside them.
                    List<string> messages = (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierSystemMessages];
                    var text = string.Join(string.Empty, messages.ToArray());
                    result.AddRange(CaldavexHelper.GetMessages(text, receipt));
                }

                if (receipt != null && receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCashierMessages))
                {
                    List<string> messages = (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages];
                    var text = string.Join(string.Empty, messages.ToArray());
                    result.AddRange(CaldavexHelper.GetMessages(text, receipt));
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// The interface member only forwards to the base loader, so both views share one value.
        /// </summary>
        ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
        {
            get
            {
                return base.ParametersLoader;
            }
            set
            {
                base.ParametersLoader = value;
            }
        }

        public class MessageParam : MessageParamBase
        {

        }
    }
}
