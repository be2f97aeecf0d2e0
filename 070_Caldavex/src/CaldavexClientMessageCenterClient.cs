namespace Caldavex
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    using MessageService = QuaneRen.MP2003.Globals.CashDesk.MessageService;
    using CashDesk = QuaneRen.MP2003.Globals.CashDesk;
    using Domain = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using MessageServ = QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
    

    /// <summary>
    /// Класс реализующий клиента для вывода сообщений покупателю
    /// </summary>
    public class CaldavexClientMessageCenterClient : MessageServ.MessageCenterClient<CaldavexClientMessageCenterClient.MessageParam>, MessageService.ICashDeskMessageClient
    {
        /// <summary>
        /// Типы подсистем и возвращаемые ими действия
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo
        {
            // A new dictionary is built on each read. The keys name the subsystems this client
            // feeds, and the conditions and texts come from messages stored on the receipt.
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

        /// <summary>
        /// Идентификатор клиента
        /// </summary>
        public override Guid ClientId
        {
            // A fixed Guid that is the same on every read.
            get { return new Guid("{50A3D224-FCA8-4E7A-BE04-8FCE8349F735}"); }
        }

        /// <summary>
        /// Название клиента
        /// </summary>
        public string ClientName
        {
            get { return "Caldavex Сообщения покупателю"; }
        }

        /// <summary>
        /// Получить массив событий, которые будут обрабатываться
        /// </summary>
        protected override CashDesk.CashDeskEvents[] BottomLineEvents
        {
            get
            {
                // An empty array, so no bottom-line events are handled by this client.
                return new CashDesk.CashDeskEvents[0];
            }
        }

        /// <summary>
        /// Класс для предоставления параметров сообщения
        /// </summary>
        public class MessageParam : MessageServ.MessageParamBase
        {
            
        }

        /// <summary>
        /// Получение сообщений
        /// </summary>
        /// <param name="msgSubsystem">ICashDeskMessage</param>
        /// <param name="eventCode">Код события</param>
        /// <param name="parameters">Параметры</param>
        /// <param name="subsystemMessages">Параметры сообщения подсистемы</param>
        /// <param name="events">события</param>
        /// <param name="receiptMustBeInPaymentMode">Смена режима</param>
        /// <returns>Информация о сообщении</returns>
        protected override MessageService.MessageInfo[] CheckEvent(
            MessageServ.ICashDeskMessage msgSubsystem,
            CashDesk.CashDeskEvents eventCode,
            Hashtable parameters,
            IEnumerable<MessageParam> subsystemMessages,
            IEnumerable<CashDesk.CashDeskEvents> events,
            bool receiptMustBeInPaymentMode)
        {
            // Always returns an array. It is empty when the event is not in the list, the
            // parameters hold no receipt, or the receipt has no stored Caldavex messages.
            var result = new List<MessageService.MessageInfo>();

            // Only events present in the configured list for this subsystem are handled, and only
            // when a receipt is passed.
            if (events.ToList().Contains(eventCode) && parameters.Contains(CashDesk.CashDeskEventInfo.Receipt))
            {
                var receiptInfo = parameters[CashDesk.CashDeskEventInfo.Receipt] as Domain.Receipt;
                // A missing receipt or a parameter of another type is skipped.
                if (receiptInfo != null && receiptInfo.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexClientMessages))
                {
                    // The stored value is cast to List<string>; a value of another type throws
                    // InvalidCastException. The parts are joined with no separator, so ["ab","cd"]
                    // gives "abcd".
                    string message = string.Join(string.Empty, (List<string>)receiptInfo.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]);
                    result.AddRange(CaldavexHelper.GetMessages(message, receiptInfo));
                }
            }

            return result.ToArray();
        }
    }
}
