/*
 * Supplies customer-facing text to the cash desk message service. When one of the configured
 * events fires with a receipt, the strings stored in the receipt's environment under
 * SetOmniHelper.SetOmniClientMessages are joined into one message. If that key is absent, the
 * client returns no messages.
 */
namespace SetOmniDiscount {
    using System;
    using System.Collections.Generic;
    using System.Collections;

    using QuaneRen.Globals;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using QuaneRen.MP2003.Globals.CashDesk.MessageService;

    /// <summary>
    /// Клиент сообщений для покупателя
    /// </summary>
    public class SetOmniClientMessageCenterClient : MessageCenterClient<SetOmniClientMessageCenterClient.MessageParam>, ICashDeskMessageClient {
        /// <summary>
        /// Информация о поддержке подсистем устройства
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo {
            // Each call builds a new dictionary naming the three subsystems this client serves,
            // with a descriptive text for each.
            get {
                return new Dictionary<string, string> {
                    { "PaymentWindow", "Условие и текст будет получен от SetOmni" },
                    { "ReceiptPrint", "Условие и текст будет получен от SetOmni" },
                    { "ReceiptSecondaryPrint", "Условие и текст будет получен от SetOmni" },
                };
            }
        }
        /// <summary>
        /// Идентификатор типа устройства
        /// </summary>
        public override Guid ClientId {
            get {
                // Fixed identifier that distinguishes this customer client from the cashier
                // client, which returns a different GUID.
                return new Guid("{48CFA6F1-B658-428C-9474-A17A2DD8B992}");
            }
        }

        public string ClientName
        {
            get {
                return "SetOmni Сообщения покупателю";
            }
        }
        /// <summary>
        /// Условие показа списка
        /// </summary>
        protected override CashDeskEvents[] BottomLineEvents {
            get {
                // An empty array, so no event triggers the bottom-line list.
                return new CashDeskEvents[] { };
            }
        }

        /// <summary>
        /// Проверка генерации события
        /// </summary>
        /// <param name="msgSubsystem">Подсистема сообщений</param>
        /// <param name="eventCode">Код события</param>
        /// <param name="parameters">Входные параметры события</param>
        /// <param name="subsystemMessages">Список сообщений</param>
        /// <param name="events">Список событий</param>
        /// <param name="receiptMustBeInPaymentMode">Чек должен быть в режим оплаты</param>
        /// <returns>Строки для печати</returns>
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode) {
            // Returns at most one message. The event code must be among events and the parameters
            // must carry a Receipt entry; a value of another type is skipped by the as-cast.
            List<MessageInfo> result = new List<MessageInfo>();
            if (new List<CashDeskEvents>(events).Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt)) {
                Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null) {
                    if (receipt.ReceiptEnvironment.ContainsKey(SetOmniHelper.SetOmniClientMessages)) {
                        // The stored value must be a List<string>, or the cast throws. Each entry
                        // becomes one line; an empty list still yields one message with empty
                        // text.
                        string message = string.Join(Environment.NewLine, ((List<String>)receipt.ReceiptEnvironment[SetOmniHelper.SetOmniClientMessages]).ToArray());
                        result.AddRange(new List<MessageInfo>
                        {
                            new MessageInfo(message, new Dictionary<string,string>())
                        });
                    }
                }
            }
            return result.ToArray();
        }

        #region ICashDeskMessageClient methods

        /// <summary>
        /// Получить и установить загрузчик параметров клиента
        /// </summary>
        QuaneRen.MP2003.Globals.CashDesk.MessageService.ICashDeskMessageClientParamLoader QuaneRen.MP2003.Globals.CashDesk.MessageService.ICashDeskMessageClient.ParametersLoader {
            get {
                // Forwards to the base property, so the loader set through the interface is the
                // one the base class uses.
                return base.ParametersLoader;
            }
            set {
                base.ParametersLoader = value;
            }
        }
        #endregion

        public class MessageParam : MessageParamBase { }
    }
}
