/*
 * Wraps a domain cash-desk receipt supplied by a subclass and turns its calls into boolean or
 * exception results, plus a LastMessage and LastMessageType for the caller. Construction first
 * makes sure the shared database holder exists and then refreshes connections. Domain error
 * messages arrive through OnDomainMessageEvent, which sets DomainMessageFlag. Most operations call
 * ClearError first, invoke the receipt, then check that flag. Payment, printing and cancellation
 * start or await work on the receipt and poll its error and question properties every 100 ms until
 * the work ends or a message appears. ResetReceiptError then answers the print error or question
 * that those loops surfaced.
 */
#region

using System;
using System.Collections.Generic;
using System.Threading;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

#endregion

namespace SstScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Базовый класс для работы с чеком
    /// </summary>
    public abstract class ReceiptWrapperBase
    {
        #region Value

        /// <summary>
        /// Тип сообщений
        /// </summary>
        public enum ActionMessageType
        {
            /// <summary>
            /// Без значения
            /// </summary>
            None,

            /// <summary>
            /// Информация
            /// </summary>
            Info,

            /// <summary>
            /// Предупреждение
            /// </summary>
            Warning,

            /// <summary>
            /// Ошибка
            /// </summary>
            Error,

            /// <summary>
            /// Вопрос
            /// </summary>
            Question,

            /// <summary>
            /// Вопрос об ошибке
            /// </summary>
            ErrorQuestion,

            /// <summary>
            /// Вопрос о предупреждении
            /// </summary>
            WarningQuestion
        }

        #endregion

        #region Properties

        /// <summary>
        /// Чек
        /// </summary>
        protected abstract QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt Receipt { get; }

        /// <summary>
        /// Сброс чека
        /// </summary>
        protected abstract void SetReceiptToNull();

        /// <summary>
        /// Получения последнего сообщения библиотеки
        ///  Если пусто - ошибок нет
        /// </summary>
        public string LastMessage { get; protected set; } = "";

        /// <summary>
        /// Тип последнего сообщения библиотеки
        /// </summary>
        public ActionMessageType LastMessageType { get; protected set; }

        /// <summary>
        /// Use this property for access to domain classes
        /// </summary>
        internal DomainCommon DomainCommon { get; set; }

        /// <summary>
        /// Обработка сообщений библиотеки
        /// </summary>
        /// <param name="sender">Отправитель событий</param>
        /// <param name="arg">Аргументы события</param>
        internal void OnDomainMessageEvent(object sender, DomainCommon.MessageEventArgs arg)
        {
            // Only Error messages are acted on. Info, Warning and the question kinds are mapped
            // but fall out of the switch unchanged. A domain message type outside the six mapped
            // ones makes ToActionMessageType throw from inside this handler.
            ActionMessageType messageType = ToActionMessageType(arg.MessageType);
            switch (messageType)
            {
                case ActionMessageType.Error:
                    DomainMessageFlag = true;
                    LastMessage = arg.Message;
                    LastMessageType = messageType;
                    // After the message is recorded, the domain is told to break off the running
                    // operation. The wrapper method that started it then finds DomainMessageFlag
                    // set when the domain call returns.
                    DomainCommon.SetBreakByError();
                    break;
            }
        }

        /// <summary>
        /// Очистка сообщений и тип сообщения
        /// </summary>
        internal void ClearError()
        {
            // This runs at the start of most operations so that a flag or message left by an
            // earlier call cannot make the new call fail. The domain's own LastMessage is cleared
            // as well.
            DomainMessageFlag = false;
            LastMessage = string.Empty;
            LastMessageType = ActionMessageType.None;

            // DomainCommon can be null, for example after CancelReceipt has detached it.
            if (DomainCommon != null)
            {
                DomainCommon.LastMessage = string.Empty;
            }
        }

        /// <summary>
        /// Получения типа ошибки
        /// </summary>
        internal bool IsError => LastMessageType == ActionMessageType.Error;


        /// <summary>
        /// Получения товара чека по ID
        /// </summary>
        /// <param name="itemId">ID товара</param>
        protected QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem GetCashDeskReceiptItem(int itemId)
        {
            CheckCreated();

            // This is a linear search by ItemId that returns the first match, cancelled items
            // included. A missing id throws MPException instead of returning null.
            for (int num = 0; num < Receipt.ReceiptItems.Length; num++)
            {
                var item = Receipt.ReceiptItems[num];
                if (item.ItemId == itemId)
                {
                    return item;
                }
            }
            throw new QuaneRen.MP2003.Globals.MPException("Товар не найден");
        }

        /// <summary>
        /// Тип системы
        /// </summary>
        protected QuaneRen.MP2003.Globals.SystemType SystemType { get; set; }

        /// <summary>
        /// Признак ошибки библиотеки
        /// </summary>
        protected bool DomainMessageFlag { get; set; }

        /// <summary>
        /// DataHolder для чека
        /// </summary>
        protected QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder ReceiptDataHolder { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Инициализация чека
        /// </summary>
        /// <param name="dbParam">Параметры подключения базы данных</param>
        /// <param name="systemType">Тип системы</param>
        /// <param name="domainCommon">Общий объект домена</param>
        protected ReceiptWrapperBase(System.Collections.Hashtable dbParam, QuaneRen.MP2003.Globals.SystemType systemType, DomainCommon domainCommon)
        {
            SystemType = systemType;

            // Init connects the process-wide DataHolder only if no wrapper has done so yet. A null
            // dbParam makes it load the stored connection parameters.
            Init(dbParam, domainCommon);

            // With no holder assigned yet, the receipt uses the shared DataHolder. That holder can
            // still be null if connecting failed inside Init.
            if (ReceiptDataHolder == null)
            {
                ReceiptDataHolder = SharedDataHolder.Instance.DataHolder;
            }

            RefreshConnection();
        }

        /// <summary>
        /// Обновление подключение
        /// </summary>
        public void RefreshConnection()
        {
            // The shared holder is refreshed first, then the receipt's own holder if one is set.
            SharedDataHolder.Instance.DataHolder.RefreshConnection();
            ReceiptDataHolder?.RefreshConnection();
        }

        #endregion

        #region Lib

        /// <summary>
        /// Открытие чека
        /// </summary>
        public virtual void Open()
        {
            // Opening is refused while the cash-desk domain service blocks new receipts, with a
            // message asking for the shift to be closed.
            if (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().IsBlockReceiptOpening)
            {
                throw new QuaneRen.MP2003.Globals.MPException("Нужно закрыть смену!");
            }

            if (!IsOpen)
            {
                // ClearError runs before Receipt.Open so that DomainMessageFlag afterwards
                // reflects only errors raised while opening. Such an error is rethrown as
                // MPException carrying the domain's message.
                ClearError();
                Receipt.Open();

                if (DomainMessageFlag)
                {
                    throw new QuaneRen.MP2003.Globals.MPException(LastMessage);
                }

                // Each newly opened receipt starts with IsEmail false. A receipt that is already
                // open makes Open throw instead.
                IsEmail = false;
            }
            else
            {
                throw new QuaneRen.MP2003.Globals.MPException("Чек уже открыт!");
            }
        }

        /// <summary>
        /// Открыт ли чек
        /// </summary>
        public virtual bool IsOpen => Receipt != null && Receipt.IsOpen;

        /// <summary>
        /// Печать чека в виде QR-ссылки
        /// </summary>
        public virtual bool IsPrintToQrLink
        {
            // Without a receipt the getter reads false and the setter does nothing. IsPaymentMode
            // follows the same pattern.
            get => Receipt?.IsPrintToQrLink ?? false;
            set
            {
                if (Receipt != null)
                {
                    Receipt.IsPrintToQrLink = value;
                }
            }
        }

        /// <summary>
        /// Установка e-mail чека
        /// </summary>
        public virtual bool IsEmail { get; set; }

        /// <summary>
        /// Выполняется ли отмена оплаты
        /// </summary>
        public virtual bool IsPaymenting => Receipt != null && Receipt.IsCancelPaymenting;

        /// <summary>
        /// Получения печати чека
        /// </summary>
        public virtual bool IsPrinting => Receipt != null && Receipt.IsPrinting;

        /// <summary>
        /// Прочтение режима работы чека
        /// </summary>
        public virtual bool IsPaymentMode
        {
            get
            {
                return Receipt != null && Receipt.IsPaymentMode;
            }
            set
            {
                if (Receipt != null)
                {
                    Receipt.IsPaymentMode = value;
                }
            }
        }

        /// <summary>
        /// Согласование остатков всего товара
        /// </summary>
        public virtual void SetMaxAllNulabelItems()
        {
            Receipt.SetMaxAllNulabelItems();
        }

        /// <summary>
        /// Оплата чека
        /// </summary>
        /// <param name="paymentType">Тип оплаты</param>
        /// <param name="sum">Сумма оплаты</param>
        /// <param name="isCancel">Отмена оплаты</param>
        /// <param name="replay">Повтор оплаты</param>
        /// <param name="isPrintError">Ошибка печати</param>
        /// <param name="certtificateCode">Код сертификата</param>
        public virtual bool Payment(QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType? paymentType, decimal sum,
            bool isCancel, bool replay, out bool isPrintError, string certtificateCode)
        {
            // isPrintError stays false unless a print error is found while the receipt is still
            // printing.
            isPrintError = false;
            CheckCreated();

            ClearError();

            // Cancel path. With no paymentType the whole payment is cancelled through
            // CancelPayment. With a type, every entry in Payments goes to the cancel method chosen
            // by that type, with the matching cashier permission. Types other than Cash, EMoney
            // and Bonus cancel nothing.
            if (isCancel)
            {
                if (paymentType == null)
                {
                    Receipt.CancelPayment();
                }

                foreach (var payment in Receipt.Payments)
                {
                    if (paymentType != null)
                    {
                        switch (paymentType.Value)
                        {
                            case QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Cash:
                                Receipt.CancelCashPayment(payment, QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.CancelCash);
                                break;
                            case QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.EMoney:
                                Receipt.CancelCardPayment(payment, QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.CancelCard);
                                break;
                            case QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Bonus:
                                Receipt.CancelBonusPayment(payment, QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.CancelBonus);
                                break;
                        }
                    }
                }
            }
            else if (!replay)
            {
                // This is the new-payment path. It is skipped when replay is true, so a replayed
                // call goes straight to waiting on the receipt's current payment state.
                if (paymentType != null)
                {
                    Receipt.CurrentPaymentType = paymentType.Value;
                }

                // CurrentPaymentType has just been set from any non-null paymentType, so the last
                // test is true only when paymentType is null. In that case a refund whose current
                // type is already Bonus gets a zero-amount Payment call instead of the requested
                // sum.
                if (Receipt.Type == QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType.Refund && Receipt.CurrentPaymentType == QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Bonus
                    && Receipt.CurrentPaymentType != paymentType)
                {
                    ClearError();
                    Receipt.Payment(new QuaneRen.Globals.Units.Money(0), null, null, null);

                    if (DomainMessageFlag)
                    {
                        return false;
                    }
                }
                else
                {
                    // An error raised while setting CurrentPaymentType above stops the method
                    // before any payment is made.
                    if (DomainMessageFlag)
                    {
                        return false;
                    }

                    if (paymentType != null)
                    {
                        Receipt.CurrentPaymentType = paymentType.Value;
                    }

                    // The amount is passed multiplied by 100, so a sum of 12.34 becomes
                    // Money(1234).
                    Receipt.Payment(new QuaneRen.Globals.Units.Money(sum * 100), null, null, null);
                }
            }

            // This gives the receipt half a second before its status is first read.
            System.Threading.Thread.Sleep(500);

            // A certificate code makes the method wait for the bank terminal. It checks every 500
            // ms and throws after the eleventh sleep, about 5.5 s, if BankTerminal is still null.
            // Otherwise it sends the code to the terminal's VirtualPort.
            if (!string.IsNullOrEmpty(certtificateCode))
            {
                var count = 0;
                do
                {
                    System.Threading.Thread.Sleep(500);
                    count++;
                    if (count > 10)
                    {
                        throw new Exception("Не удается получить банковский терминал");
                    }
                } while (BankTerminal == null);
                BankTerminal.VirtualPort(certtificateCode);
            }

            // The four messages are read once before the loop, so a message that is already
            // present ends the wait at once.
            var bankterminError = Receipt.BankTerminalErrorMessage;
            var printError = Receipt.PrintErrorInfo;
            var paymentQuestion = Receipt.PaymentQuestion;
            var questionMessage = Receipt.ReceiptErrorQuestionInfo;

            var countSleep = 0;
            // The loop polls every 100 ms while the receipt is paymenting and no error or question
            // has appeared. After 600 polls, about 60 s, it gives up only if IsPrinting and
            // IsPaymenting are both false. IsPaymenting reads IsCancelPaymenting, and while either
            // property is true the wait continues without limit.
            while (!DomainMessageFlag && Receipt.IsPaymenting && string.IsNullOrEmpty(bankterminError) &&
                   string.IsNullOrEmpty(printError) && string.IsNullOrEmpty(paymentQuestion) && string.IsNullOrEmpty(questionMessage))
            {
                Thread.Sleep(100);
                bankterminError = Receipt.BankTerminalErrorMessage;
                printError = Receipt.PrintErrorInfo;
                paymentQuestion = Receipt.PaymentQuestion;
                questionMessage = Receipt.ReceiptErrorQuestionInfo;

                countSleep++;
                if (countSleep > 600 && !IsPrinting && !IsPaymenting)
                {
                    LastMessage = "Не удается совершить операцию.";
                    return false;
                }
            }

            // When several messages are present, the bank terminal error wins, then the print
            // error, then the payment question, then the receipt question. The chosen one becomes
            // LastMessage with type Error, and the caller answers print errors and questions
            // through ResetReceiptError.
            if (!string.IsNullOrEmpty(printError) || !string.IsNullOrEmpty(paymentQuestion) || !string.IsNullOrEmpty(questionMessage) ||
                !string.IsNullOrEmpty(bankterminError))
            {
                LastMessageType = ActionMessageType.Error;
                if (!string.IsNullOrEmpty(bankterminError))
                {
                    LastMessage = bankterminError;
                }
                else if (!string.IsNullOrEmpty(printError))
                {
                    LastMessage = printError;
                    // isPrintError is reported only if the receipt is still printing when the
                    // print error is seen.
                    if (Receipt.IsPrinting)
                    {
                        isPrintError = true;
                    }
                }
                else if (!string.IsNullOrEmpty(paymentQuestion))
                {
                    // The payment question is wrapped in a Yes/No prompt. Passing true to
                    // ResetReceiptError maps to Repeat and false maps to Cancel.
                    LastMessage = $"Ошибка печати чека. {paymentQuestion} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                }
                else if (!string.IsNullOrEmpty(questionMessage))
                {
                    LastMessage = questionMessage;
                }

                return false;
            }

            // With no message collected, success depends only on whether a domain error arrived
            // during the wait.
            return !DomainMessageFlag;
        }

        /// <summary>
        /// Печать чека
        /// </summary>
        public virtual bool Print(out bool isPrintError)
        {
            isPrintError = false;
            var printError = Receipt.PrintErrorInfo;
            var paymentQuestion = Receipt.PaymentQuestion;
            var errorQuestionInfo = Receipt.ReceiptErrorQuestionInfo;

            ClearError();

            // Print does not start printing itself. It waits for the receipt to become printed or
            // closed, or for a print error or question to appear. It uses the same 100 ms polling
            // and conditional 600-poll limit as Payment.
            var countSleep = 0;
            while (!DomainMessageFlag && !Receipt.IsPrinted && Receipt.IsOpen && string.IsNullOrEmpty(printError) &&
                string.IsNullOrEmpty(paymentQuestion) && string.IsNullOrEmpty(errorQuestionInfo))
            {
                Thread.Sleep(100);
                printError = Receipt.PrintErrorInfo;
                paymentQuestion = Receipt.PaymentQuestion;
                errorQuestionInfo = Receipt.ReceiptErrorQuestionInfo;

                countSleep++;
                if (countSleep > 600 && !IsPrinting && !IsPaymenting)
                {
                    LastMessage = "Не удается напечатать чек.";
                    return false;
                }
            }

            // The priority here is print error, then payment question, then receipt question.
            // Printing has no bank terminal check.
            if (!string.IsNullOrEmpty(printError) || !string.IsNullOrEmpty(paymentQuestion) || !string.IsNullOrEmpty(errorQuestionInfo))
            {
                LastMessageType = ActionMessageType.Error;
                if (!string.IsNullOrEmpty(printError))
                {
                    LastMessage = printError;
                    if (Receipt.IsPrinting)
                    {
                        isPrintError = true;
                    }
                }
                else if (!string.IsNullOrEmpty(paymentQuestion))
                {
                    LastMessage = $"Ошибка печати чека. {paymentQuestion} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                }
                else if (!string.IsNullOrEmpty(errorQuestionInfo))
                {
                    LastMessage = errorQuestionInfo;
                }

                return false;
            }

            return !DomainMessageFlag;
        }

        /// <summary>
        /// Метод сброса ошибок подкачки библиотеки
        /// </summary>
        /// <param name="result">True - означет согласие с LastMessage.</param>
        public virtual void ResetReceiptError(bool result)
        {
            // Each call answers only the first pending message, in the order print error, payment
            // question, receipt question. With none pending, nothing happens.
            if (!string.IsNullOrEmpty(Receipt.PrintErrorInfo))
            {
                Receipt.ResetPrintErrorInfo(result);
            }
            else if (!string.IsNullOrEmpty(Receipt.PaymentQuestion))
            {
                // For the payment question, true maps to Repeat and false maps to Cancel.
                Receipt.ResetPaymentQuestion(result ?
                    QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentQuestionAction.Repeat : QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentQuestionAction.Cancel);
            }
            else if (!string.IsNullOrEmpty(Receipt.ReceiptErrorQuestionInfo))
            {
                Receipt.ResetReceiptErrorQuestionInfo(result);
            }
        }

        /// <summary>
        /// Тип последней оплаты чека
        /// </summary>
        public virtual QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType PaymentType
        {
            get
            {
                // A missing receipt throws MPException here instead of yielding a default type.
                CheckCreated();
                return Receipt.CurrentPaymentType;
            }
        }

        public int GetTarsactionId()
        {
            // A fresh SessionInfo is the fallback when reading the receipt's session info throws.
            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.SessionInfo sessionInfo = new QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.SessionInfo();

            try
            {
                sessionInfo = Receipt.DomainCommon.SessionInfo;
            }
            catch (Exception)
            {
            }
            // The id is the session id followed by the receipt's system number padded to four
            // digits. For example, SessId 12 and SystemNumber 34 give "120034", which is parsed as
            // 120034. int.Parse throws if the combined digits exceed the Int32 range.
            return int.Parse(string.Format("{0}{1:0000}", sessionInfo.SessId, Receipt.SystemNumber));
        }

        /// <summary>
        /// Добавление штрихкода в чека
        /// </summary>
        /// <param name="code">Штрихкод товара</param>
        public bool AddReceiptItem(string code)
        {
            CheckCreated();

            ClearError();

            // The receipt is given a new default Device. Both the return value and
            // DomainMessageFlag are checked, because a domain error can arrive through the event
            // even when the call reports success.
            bool result = Receipt.AddReceiptItem(code, new QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device(), null, false, true);

            // Any info mode left on by the add is switched off after every call, whatever its
            // result.
            if (Receipt.IsReceiptItemInfoMode)
            {
                Receipt.IsReceiptItemInfoMode = false;
            }

            // The call returns true only when it succeeded and no domain error was flagged. A
            // flagged error keeps the domain's message.
            if (result && !DomainMessageFlag)
            {
                return true;
            }

            if (DomainMessageFlag)
            {
                return false;
            }

            // Control reaches here only when result is false and no domain error arrived, so the
            // generic unknown-error text is set and false is returned.
            if (!result)
            {
                LastMessageType = ActionMessageType.Error;
                LastMessage = "Неизвестная ошибка";
            }

            return result;
        }

        /// <summary>
        /// Добавление штрихкода в чека
        /// </summary>
        /// <param name="code">Штрихкод товара</param>
        /// <param name="qty">Количество</param>
        public bool AddReceiptItem(string code, QuaneRen.Globals.Units.Quantity qty)
        {
            CheckCreated();

            ClearError();

            // This follows the same flow as the barcode-only overload and passes the quantity
            // through to the receipt.
            bool result = Receipt.AddReceiptItem(code, new QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device(), null, false, true, qty);

            if (Receipt.IsReceiptItemInfoMode)
            {
                Receipt.IsReceiptItemInfoMode = false;
            }

            if (result && !DomainMessageFlag)
            {
                return true;
            }

            if (DomainMessageFlag)
            {
                return false;
            }

            if (!result)
            {
                LastMessageType = ActionMessageType.Error;
                LastMessage = "Неизвестная ошибка";
            }

            return result;
        }

        /// <summary>
        /// Добавление дисконтной карты в чек
        /// </summary>
        /// <param name="code">Дисконтный код</param>
        public virtual bool AddDiscountCard(string code)
        {
            CheckCreated();

            ClearError();

            // The card is loaded with a default Device, and the result is handled as in
            // AddReceiptItem. This method always returns false on failure.
            bool result = Receipt.LoadDiscountCard(code, new QuaneRen.MP2003.CashDesk.Globals.CashProfile.Device(), false);

            if (result && !DomainMessageFlag)
            {
                return true;
            }

            if (DomainMessageFlag)
            {
                return false;
            }

            if (!result)
            {
                LastMessageType = ActionMessageType.Error;
                LastMessage = "Неизвестная ошибка";
            }
            return false;
        }

        /// <summary>
        /// Удаление дисконтной карты
        /// </summary>
        public virtual bool DeleteDiscountCard()
        {
            CheckCreated();

            ClearError();

            // CancelDiscount gives no result, so success is judged only by DomainMessageFlag.
            Receipt.CancelDiscount();

            if (DomainMessageFlag)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Удаление товара чека по ID
        /// </summary>
        /// <param name="itemId">ID товара</param>
        public virtual bool CancelReceiptItem(int itemId)
        {
            // This delegates to the id overload with no cancel reason.
            return CancelReceiptItem(itemId, null);
        }

        /// <summary>
        /// Отмена товара в чеке по штрихкоду
        /// </summary>
        /// <param name="code">Штрихкод товара</param>
        public virtual bool CancelReceiptItem(string code)
        {
            CheckCreated();

            ClearError();

            foreach (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem item in Receipt.ReceiptItems)
            {
                // Only the first item that is not yet cancelled and whose BarCode equals code
                // exactly is cancelled. CancelReason is cleared first, so this cancellation
                // carries no reason.
                if (!item.IsCancel && item.BarCode.Equals(code))
                {
                    Receipt.CancelReason = null;
                    item.Cancel();
                    if (DomainMessageFlag)
                    {
                        return false;
                    }
                    // On success the cancelled item becomes CurrentReceiptItem, which
                    // CurentReceiptItem exposes.
                    Receipt.CurrentReceiptItem = item;
                    return true;
                }
            }
            LastMessageType = ActionMessageType.Error;
            LastMessage = "Товар не найден";
            return false;
        }

        /// <summary>
        /// Удаление товара чека по ID
        /// </summary>
        /// <param name="itemId">ID товара</param>
        /// <param name="txtBinInfo">Причина отмены товара</param>
        internal virtual bool CancelReceiptItem(int itemId, QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.TxtBinInfo txtBinInfo)
        {
            CheckCreated();

            ClearError();

            // This overload does not check IsCancel, so it matches the first item with that ItemId
            // whether or not it is already cancelled. txtBinInfo becomes the receipt's cancel
            // reason.
            for (int num = 0; num < Receipt.ReceiptItems.Length; num++)
            {
                var item = Receipt.ReceiptItems[num];
                if (item.ItemId == itemId)
                {
                    Receipt.CancelReason = txtBinInfo;
                    item.Cancel();
                    if (DomainMessageFlag)
                    {
                        return false;
                    }
                    Receipt.CurrentReceiptItem = item;
                    return true;
                }
            }
            LastMessageType = ActionMessageType.Error;
            LastMessage = "Товар не найден";
            return false;
        }

        /// <summary>
        /// Отмена всего чека
        /// </summary>
        /// <param name="isQuestion">True - вопрос пользователю</param>
        public virtual bool CancelReceipt(out bool isQuestion)
        {
            isQuestion = false;
            CheckCreated();

            var sleep = 0;
            ClearError();

            // The receipt's CancelReceipt is called again on each pass while the receipt stays
            // open. A false return is treated as a domain error, which skips the wait below and
            // ends the method with false.
            while (Receipt.IsOpen)
            {
                Receipt.CancelReason = null;
                if (!Receipt.CancelReceipt())
                {
                    DomainMessageFlag = true;
                }

                var bankterminError = Receipt.BankTerminalErrorMessage;
                var printError = Receipt.PrintErrorInfo;
                var paymentQuestion = Receipt.PaymentQuestion;
                var questionMessage = Receipt.ReceiptErrorQuestionInfo;

                // This is the same wait as in Payment, with a 300-poll limit (about 30 s) that
                // applies only when the receipt is neither printing nor paymenting.
                var countSleep = 0;
                while (!DomainMessageFlag && Receipt.IsPaymenting && string.IsNullOrEmpty(bankterminError) &&
                    string.IsNullOrEmpty(printError) && string.IsNullOrEmpty(paymentQuestion) && string.IsNullOrEmpty(questionMessage))
                {
                    Thread.Sleep(100);
                    bankterminError = Receipt.BankTerminalErrorMessage;
                    printError = Receipt.PrintErrorInfo;
                    paymentQuestion = Receipt.PaymentQuestion;
                    questionMessage = Receipt.ReceiptErrorQuestionInfo;

                    countSleep++;
                    if (countSleep > 300 && !IsPrinting && !IsPaymenting)
                    {
                        LastMessage = "Не удается отменить чек";
                        return false;
                    }
                }

                if (!string.IsNullOrEmpty(printError) || !string.IsNullOrEmpty(paymentQuestion) || !string.IsNullOrEmpty(questionMessage) ||
                    !string.IsNullOrEmpty(bankterminError))
                {
                    LastMessageType = ActionMessageType.Error;
                    if (!string.IsNullOrEmpty(bankterminError))
                    {
                        LastMessage = bankterminError;
                    }
                    else if (!string.IsNullOrEmpty(printError))
                    {
                        LastMessage = printError;
                    }
                    else if (!string.IsNullOrEmpty(paymentQuestion))
                    {
                        // isQuestion is set only for the two question messages, so the caller
                        // knows to ask the user and answer through ResetReceiptError. Bank
                        // terminal and print errors leave it false.
                        LastMessage = $"Ошибка печати чека. {paymentQuestion} Если фискальный чек был напечатан, нажмите \"Да\". Если фискальный чек не был напечатан, нажмите \"Нет\".";
                        isQuestion = true;
                    }
                    else if (!string.IsNullOrEmpty(questionMessage))
                    {
                        LastMessage = questionMessage;
                        isQuestion = true;
                    }

                    return false;
                }

                // After the first pass with no message, the wrapper unsubscribes from domain
                // messages and drops DomainCommon. Later domain errors then no longer set
                // DomainMessageFlag, and later ClearError calls skip the domain reset.
                if (DomainCommon != null)
                {
                    DomainCommon.MessageEvent -= OnDomainMessageEvent;
                    DomainCommon = null;
                }

                if (DomainMessageFlag)
                {
                    return !DomainMessageFlag;
                }

                // While the receipt stays open, another pass runs after 100 ms. The method gives
                // up after 300 passes only if the receipt is neither printing nor paymenting.
                Thread.Sleep(100);

                sleep++;
                if (sleep > 300 && !IsPrinting && !IsPaymenting)
                {
                    LastMessage = "Не удается отменить чек";
                    return false;
                }
            }

            // A receipt that is already closed skips the loop and returns true, since ClearError
            // left the flag false.
            return !DomainMessageFlag;
        }

        /// <summary>
        /// Очистка согласованных "возвратных" товаров
        /// </summary>
        public void ClearRefundItems()
        {
            // A null receipt is ignored here and in SetMaxAllRefundItems.
            Receipt?.ClearRefundItems();
        }

        /// <summary>
        /// Согласованные всех "возвратных" товаров
        /// </summary>
        public void SetMaxAllRefundItems()
        {
            Receipt?.SetMaxAllRefundItems();
        }

        /// <summary>
        /// Сумма чека
        /// </summary>
        public virtual long ReceiptSum => (long)Receipt.ReceiptSum.DecimalAmount;

        /// <summary>
        /// Сообщения отображаемые на платежной форме
        /// </summary>
        public virtual string PaymentWindowMessages
        {
            get
            {
                var result = string.Empty;
                // Each window message is expanded from its mask and tags into pieces, which are
                // joined with newlines. Barcode pieces contribute no text. A parse failure puts
                // the exception message in place of that message's text.
                foreach (var pmsg in Receipt.PaymentWindowMessages)
                {
                    try
                    {
                        foreach (var msg in new QuaneRen.MP2003.Globals.CashDesk.TextMaskParser(pmsg.Mask).GetStringsInfo(pmsg.Tags))
                        {
                            // The separator is added before the IsBarcode check, so a barcode
                            // piece after other text still adds a line break.
                            if (!string.IsNullOrEmpty(result)) result += Environment.NewLine;
                            if (!msg.IsBarcode) result += msg.Text;
                        }
                    }
                    catch (Exception ex)
                    {
                        if (!string.IsNullOrEmpty(result)) result += Environment.NewLine;
                        result += ex.Message;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Сумма скидки по всему чеку
        /// </summary>
        public virtual long ReceiptTotalDiscountSum => (long)Receipt.TotalDiscount.DecimalAmount;

        /// <summary>
        /// Остаток для оплаты
        /// </summary>
        public virtual long RestSum => (long)Receipt.RestSum.DecimalAmount;

        /// <summary>
        /// Сумма сдачи
        /// </summary>
        public virtual long ChangeSum => (long)Receipt.ChangeSum.DecimalAmount;

        /// <summary>
        /// Оплаченная сумма
        /// </summary>
        public virtual long PaymentedSum => (long)Receipt.PaymentedSum.DecimalAmount;

        /// <summary>
        /// Оплата бонусами
        /// </summary>
        public virtual long BonusPaymentSum => (long)Receipt.BonusPaymentSum.DecimalAmount;

        /// <summary>
        /// Количество товаров чека
        /// </summary>
        public virtual int CountReceiptItems => Receipt?.ReceiptItems?.Length ?? 0;

        /// <summary>
        /// Имя клиента по дисконтной карты
        /// </summary>
        public virtual string DiscountClientName => Receipt?.ReceiptDiscount?.Client?.ClientName;

        /// <summary>
        /// Email клиента
        /// </summary>
        public virtual string DiscountClientEmail => Receipt?.ClientEmail;

        /// <summary>
        /// Количество бонусов клиента
        /// </summary>
        public virtual long? ClientBonusSumma => (long?)Receipt?.ReceiptDiscount?.Client?.ClientBonusSumma.DecimalAmount;

        /// <summary>
        /// Остаток бонусов
        /// </summary>
        public virtual long? RestBonusPayment => (long?)Receipt?.RestBonusPayment.DecimalAmount;

        /// <summary>
        /// Код скидки из чека
        /// </summary>
        public virtual int? DiscountClientId => Receipt?.ReceiptDiscount?.Client?.ClientId;

        /// <summary>
        /// Проверка состоит ли сумма чека из оплаты по карте
        /// </summary>
        public virtual bool DCardIsPayment => Receipt?.ReceiptDiscount?.Client?.DCardIsPayment ?? false;

        /// <summary>
        /// Последний обработанный товар
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem CurentReceiptItem
        {
            get { return Receipt?.CurrentReceiptItem; }
        }

        /// <summary>
        /// Товары чека
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem[] ReceiptItems
        {
            get { return Receipt?.ReceiptItems; }
        }

        /// <summary>
        /// Товары которые необходимо возвратить
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.OfflineReceiptItem[] RefundReceiptItems
        {
            get
            {
                // The result is null when there is no receipt or refund list. Otherwise only items
                // whose Count is not empty are returned.
                var refundReceiptItems = Receipt?.RefundReceiptItems;
                if (refundReceiptItems == null)
                {
                    return null;
                }

                var result = new List<QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.OfflineReceiptItem>();
                foreach (var refundReceiptItem in refundReceiptItems)
                {
                    if(!refundReceiptItem.Count.IsEmpty)
                        result.Add(refundReceiptItem);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Выбранные для возврата товары
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.OfflineReceiptItem[] RefundReceiptSelectedItems
        {
            get
            {
                // This matches RefundReceiptItems but filters on SelectedCount instead of Count.
                var refundReceiptItems = Receipt?.RefundReceiptItems;
                if (refundReceiptItems == null)
                {
                    return null;
                }

                var result = new List<QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.OfflineReceiptItem>();
                foreach (var refundReceiptItem in refundReceiptItems)
                {
                    if (!refundReceiptItem.SelectedCount.IsEmpty)
                        result.Add(refundReceiptItem);
                }

                return result.ToArray();
            }
        }

        /// <summary>
        /// Список оплаты
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentData[] Payments
        {
            get { return Receipt?.Payments; }
        }

        /// <summary>
        /// Список оплаты "возвратных" товаров
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.PaymentData[] RefundPayments
        {
            get { return Receipt?.RefundPayments; }
        }

        /// <summary>
        /// Тип чека
        /// </summary>
        public virtual QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType? ReceiptType => Receipt?.Type;

        /// <summary>
        /// Чек "возвратных" товаров готов для оплаты?
        /// </summary>
        public virtual bool IsRefundSelected { get; set; }

        /// <summary>
        /// Код чека банковского терминала чека
        /// </summary>
        public string BankTerminalCode => Receipt?.BankTerminalStatusCode;

        /// <summary>
        /// Сообщение из Банковского терминала чека
        /// </summary>
        public string BankTerminalMessage => Receipt?.BankTerminalStatusMessage;

        /// <summary>
        /// Банковский терминал
        /// </summary>
        public QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager.MPBankTerminalManager BankTerminal
        {
            get
            {
                // The property is null both when there is no receipt and when the receipt reports
                // an empty terminal manager. Payment's certificate wait polls for this to become
                // non-null.
                if (Receipt == null || Receipt.IsEmptyBankTerminalManager)
                {
                    return null;
                }

                return Receipt.BankTerminalManager;
            }
        }
        #endregion

        #region Private

        /// <summary>
        /// Prepares default object to use into the wrapper
        /// </summary>
        /// <param name="dbParam">The database params</param>
        /// <param name="domainCommon">The domain common object</param>
        protected void Init(System.Collections.Hashtable dbParam, DomainCommon domainCommon)
        {
            // Guard is the same lock SharedDataHolder uses, so concurrent wrapper constructors
            // connect the shared holder only once.
            lock (SharedDataHolder.Guard)
            {
                // Stored connection parameters are loaded only when the caller passed none.
                if (dbParam == null)
                    dbParam = QuaneRen.MP2003.DataProviders.RDMSCommon.LoadConnectionParams();

                // If an earlier connection attempt failed, the holder is null again, so a later
                // wrapper retries.
                if (SharedDataHolder.Instance.DataHolder == null)
                    SharedDataHolder.Instance.InitDataHolder(dbParam);
            }
        }

        /// <summary>
        /// Проверка возможности создания чека
        /// </summary>
        protected virtual void CheckCreated()
        {
            // Operations that use Receipt call this first, so a missing receipt surfaces as
            // MPException with a readable message instead of a null dereference.
            if (Receipt == null)
            {
                throw new QuaneRen.MP2003.Globals.MPException("Невозможно открыть чек");
            }
        }

        /// <summary>
        /// Преобразование типа сообщения библиотеки в тип библиотеки
        /// </summary>
        /// <param name="messageType">Тип сообщения</param>
        protected static ActionMessageType ToActionMessageType(QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType messageType)
        {
            // Each domain message type maps one to one, and any other value throws MPException
            // naming it.
            switch (messageType)
            {
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Error:
                    return ActionMessageType.Error;
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.ErrorQuestion:
                    return ActionMessageType.ErrorQuestion;
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Info:
                    return ActionMessageType.Info;
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Question:
                    return ActionMessageType.Question;
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Warning:
                    return ActionMessageType.Warning;
                case QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.WarningQuestion:
                    return ActionMessageType.WarningQuestion;
            }
            throw new QuaneRen.MP2003.Globals.MPException($"Неизвестный тип сообщения {messageType}");
        }

        #endregion
    }
}
