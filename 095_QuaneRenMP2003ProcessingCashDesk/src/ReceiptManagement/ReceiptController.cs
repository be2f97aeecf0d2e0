/*
 * Implements the cash-desk domain callbacks and the print manager for receipts processed here.
 * Most device operations are forwarded to the device manager's print manager. Any failure in them
 * is logged and rethrown as a DeviceException that keeps the original message. Receipt printing
 * builds a primary and a secondary document through a PrintDocumentCreator and then hands both to
 * the virtual PrintDocuments, which subclasses can adjust before calling the base. Bank terminal
 * operations are mapped by transaction type onto a PaymentController, and the resulting card
 * payment parameters are written back into the payment data. Session and profile values come from
 * shared single-instance managers read at call time.
 */
using System;
using System.Collections.Generic;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.Globals.TemplatePrintInfo;

using QuaneRen.Devices;
using QuaneRen.Devices.Printers;

using QuaneRen.MP2003.Globals.CashDesk;

using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using QuaneRen.MP2003.CommonUnits.SessionManagement;

using QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;
using ReceiptItem = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PaymentManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.Devices.BankTerminals;
using PaymentType = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement
{
    public partial class ReceiptController : CommonController, IDomainCommon, IPrintManager
    {
        // Для взаимодействия с сервером процессинга.
        private CashDeskOnlineService cashDeskOnlineService;

        /// <summary>
        /// Each controller instance gets its own online service built from the shared cash profile
        /// instance.
        /// </summary>
        public ReceiptController(ISession session)
            : base(session)
        {
            cashDeskOnlineService = new CashDeskOnlineService(CashProfile.GetUniqueInstance());
        }

        #region ============Интерфейс Domain.IDomainCommon Methods======================
        
        /// <summary>
        /// Проверка прав доступа на совершение операции
        /// </summary>
        /// <param name="pvg">Тип операции</param>
        /// <returns>Права есть</returns>
        public bool CheckPermission(QuaneRen.MP2003.Globals.CashDesk.CashierPermissions pvg)
        {
            // The cashier permission enum is translated to a cash-desk permission and checked
            // against the current session's permission checker.
            return Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(pvg)); 
        }

        /// <summary>
        /// Проверка прав доступа на совершение операции без поднятия прав доступа кассира с более высоким уровнем привилегий
        /// </summary>
        /// <param name="pvg">Тип операции</param>
        /// <returns>Права есть</returns>
        public bool CheckPermissionNotRisePermissions(CashierPermissions pvg)
        {
            // Uses the same lookup and session checker as CheckPermission.
            return Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(pvg));
        }

        /// <summary>
        /// Показ MessageBox
        /// </summary>
        /// <param name="msgType">Тип сообщения</param>
        /// <param name="message">Текст сообщения</param>
        /// <returns>Бул значение</returns>
        public bool ShowDomainMessage(MessageType msgType, string message)
        {
            // Info, warning and error only display the message and fall through to return true.
            // Question and the two confirm types return the user's answer instead.
            switch (msgType)
            {
                case MessageType.Info:
                    MessageService.ShowInfo(message);
                    break;
                case MessageType.Warning: 
                    MessageService.ShowWarning(message);
                    break;
                case MessageType.Error:
                    MessageService.ShowError(message);
                    break;
                case MessageType.Question:
                    return MessageService.ShowQuestion(message);
                case MessageType.ErrorConfirm:
                    return MessageService.ShowErrorConfirm(message);
                case MessageType.WarningConfirm:
                    return MessageService.ShowWarningConfirm(message);
            }
            // Message types not listed above show nothing and are reported as true.
            return true;
        }

        /// <summary>
        /// Показ MessageBox
        /// </summary>
        /// <param name="msgType">Тип сообщения</param>
        /// <param name="useStackMsg">Package message</param>
        /// <param name="message">Текст сообщения</param>
        /// <returns>Бул значение</returns>
        public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
        {
            // The useStackMsg flag does not affect the result; the call is the same as the
            // two-argument overload.
            return ShowDomainMessage(msgType, message);
        }
        /// <summary>
        /// Закрыть MessageBox
        /// </summary>
        public void CloseAllMessageForm()
        {}

        /// <summary>
        /// Запуск действия из библиотеки
        /// </summary>
        /// <param name="action">Тип действия</param>
        public void RunDomainAction(DomainActions action)
        {}
        
        /// <summary>
        /// Запуск действия из библиотеки
        /// </summary>
        /// <param name="action">Тип действия</param>
        /// <param name="extData">Доп. параметры для действия</param>
        /// <returns>Результат выполнения</returns>
        public object[] RunDomainAction(DomainActions action, object extData)
        {
            // Returns an empty array rather than null, so callers can iterate over the result
            // without a null check.
            return new object[0];
        }

        public SessionInfo SessionInfo
        {
            get
            {
                // Work day and session ids stay 0 when the corresponding period is not open. For
                // example, with a work day open but no session, the result has the real workDayId
                // and sessionId 0.
                WorkDayManager workDayManager = WorkDayManager.GetUniqueInstance();
                // The cashier id comes from the current session of the session manager, while desk
                // and area ids come from this controller's profile.
                int cashierId = SessionManager.Instance.CurrentSession.Cashier.Id;
                int cashDeskId = Profile.CashDeskId;
                int sareaId = Profile.SareaId;
                int workDayId = 0;
                int sessionId = 0;
                if (workDayManager.IsWorkDayOpen)
                    workDayId = workDayManager.WorkDay.WorkDayID;
                if (workDayManager.IsSessionOpen)
                    sessionId = workDayManager.Session.SessID;
                return new SessionInfo(sessionId, cashDeskId, sareaId, cashierId, workDayId);
            }
        }
        public List<CurrencyInfo> AllCurrencies
        {
            // A new empty list on each read; there are no currencies to offer.
            get { return new List<CurrencyInfo>(); }
        }
        /// <summary>
        /// Показ инфо bar'а
        /// </summary>
        /// <param name="message">Сообщение</param>
        public void ShowWait(string message)
        {
            // Uses the asynchronous wait display, so this call starts the indicator and does not
            // wait on it. HideWait removes it.
            Presenter.ShowWaitAsync(message);
        }

        /// <summary>
        /// Спрятать инфо bar
        /// </summary>
        public void HideWait()
        {
            Presenter.HideWait();
        }

        public QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.IDiscount DiscountLib
        {
            // The discount library is taken from the application controller, not held by this
            // class.
            get {return ApplicationConroller.DiscountLib;}
        }

        public void ReOpenWorkDay()
        {}

        /// <summary>
        /// Перевыполнить операцию эквайринга, передав её на сервер.
        /// Операция происходит в бэк-офисе, на клиенте возвращается чек.
        /// </summary>
        public virtual void BankTerminalPayment(PaymentData paymentData)
        {
            // The transaction type picks both the payment kind and the operation. Out-of-course
            // types use the bank terminal payment type, and the regular ones use the bank card
            // type. In each group, cancellation cancels, complete pays and refund refunds.
            try
            {
                // A new payment controller is created for each call and bound to this controller's
                // session.
                PaymentController processingPaymentController = new PaymentController(Session);
                PaymentInfo paymentInfo;
                switch (paymentData.TransactionTypeForBankTerminal)
                {
                    case TransactionType.OutOfCourseCancellation:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankTerminal, paymentData.Summa);
                            processingPaymentController.CancelPayment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    case TransactionType.OutOfCourseComplete:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankTerminal, paymentData.Summa);
                            processingPaymentController.Payment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    case TransactionType.OutOfCourseRefund:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankTerminal, paymentData.Summa);
                            processingPaymentController.RefundPayment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    case TransactionType.Cancellation:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankCard, paymentData.Summa);
                            processingPaymentController.CancelPayment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    case TransactionType.Complete:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankCard, paymentData.Summa);
                            processingPaymentController.Payment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    case TransactionType.Refund:
                        {
                            paymentInfo = new PaymentInfo(PaymentType.BankCard, paymentData.Summa);
                            processingPaymentController.RefundPayment(paymentInfo,
                                ConvertReceiptTypeToPrintDocType(paymentData.ReceiptType));
                            break;
                        }
                    default:
                        {
                            // Unsupported transaction types leave paymentInfo unassigned and end
                            // the method here with an error.
                            throw new DeviceException(CultureStrings.UnknownTransactionType);
                        }
                }

                // This runs only after the chosen operation returns without an exception, so the
                // caller sees the card parameters produced by that operation.
                paymentData.CardPaymentParameters = paymentInfo.PaymentParameters;
            }
            catch (Exception ex)
            {
                // A null paymentData also ends up here as a null reference failure; every error is
                // shown, logged and rethrown.
                MessageService.ShowAndLogException(ex);
                throw;
            }
        }

        public IPrintManager PrintManager
        {
            // The controller itself acts as its print manager.
            get { return this; }
        }

        public DataHolder DataHolder
        {
            // Both properties return the shared single instances at each read, not copies held by
            // the controller.
            get { return DataHolder.GetUniqueInstance(); }
        }

        public QuaneRen.MP2003.CashDesk.Globals.CashProfile CurrentCashProfile
        {
            get { return CashProfile.GetUniqueInstance(); }
        }

        public ICashDeskOnlineService CashDeskOnlineService
        {
            get { throw new Exception("The method or operation is not implemented.");}
        }

        public string CurrentCashierName
        {
            // Name and id are read from the cashier stored in the cash profile, not from the
            // session manager used by SessionInfo.
            get { return CurrentCashProfile.Cashier.CashierName; }
        }

        public int CurrentCashierId
        {
            get { return CurrentCashProfile.Cashier.CashierId; }
        }

        public bool IsBlockReceiptOpening
        {
            get { return false; }
        }

        #endregion

        #region ============Интерфейс Domain.IPrintManager Methods======================

        /// <summary>
        /// Печать заказа
        /// </summary>
        /// <param name="printDoc">Данные о заказе</param>
        public void PrintOrder(ITemplatePrintInfo printDoc)
        {
            try
            {
                // This method, like the device calls that follow, wraps any failure in a
                // DeviceException after logging it. The original exception is kept as the inner
                // exception.
                DeviceManager.PrintManager.PrintOrder(printDoc);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Печатает чек 
        /// </summary>
        /// <param name="receipt"></param>
        public void Print(IReceiptPrint receipt)
        {
            try
            {
                ((IPresenter)Presenter).ShowWait(CultureStrings.ReceiptPrinting, delegate
                    {
                        // The same PrintController instance fills two constructor arguments of the
                        // document creator. The profile supplies desk settings.
                        PrintController printController = new PrintController(Session);
                        PrintDocumentCreator printDocumentCreator =
                            new PrintDocumentCreator(Session.PermissionChecker, printController, printController,
                                                     Profile);
                        // Either document may come back null; PrintDocuments then skips that
                        // printer.
                        DocumentForPrint primaryReceipt = printDocumentCreator.CreatePrimaryReceipt(receipt);
                        DocumentForPrint secondaryReceipt = printDocumentCreator.CreateSecondaryReceipt(receipt);
                        // PrintDocuments is virtual, so subclasses such as the invoice controller
                        // can change the documents before they are printed.
                        PrintDocuments(receipt, primaryReceipt, secondaryReceipt);
                        // The receipt is notified only if printing finished without an exception
                        // inside this delegate.
                        receipt.ReceiptPrinted();
                    });
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }

        }
        IFiscalPrinter IPrintManager.PrimaryPrinter
        {
            get
            {
                // The explicit interface member forwards to the public property, so both paths
                // share its logging and exception wrapping.
                return PrimaryPrinter;
            }
        }
        public void ShowItemInfo(string itemName, Quantity itemCount, Money itemCost, Money recSum)
        {
            try
            {
                DeviceManager.IndicatorManager.ShowItemInfo(itemName, itemCount, itemCost, recSum);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        public PrinterFeatures GetPrinterFeatures(PrinterType printerType)
        {
            try
            {
                // Each domain printer type is mapped by name onto the device manager's printer
                // type. Any other value returns null without touching a device.
                switch (printerType)
                {
                    case PrinterType.Fiscal:
                        return DeviceManager.PrintManager.GetPrinterFeatures(DeviceManagement.PrintManager.PrinterType.Fiscal);
                    case PrinterType.Text:
                        return DeviceManager.PrintManager.GetPrinterFeatures(DeviceManagement.PrintManager.PrinterType.Text);
                    case PrinterType.Secondary:
                        return DeviceManager.PrintManager.GetPrinterFeatures(DeviceManagement.PrintManager.PrinterType.Secondary);
                    default:
                        return null;
                }

            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        public IFiscalPrinter PrimaryPrinter
        {
            get
            {
                try
                {
                    return DeviceManager.PrintManager.PrimaryPrinter;
                }
                catch (Exception ex)
                {
                    Log.Write(ex, this);
                    throw new DeviceException(ex.Message, ex);
                }
            }
        }

        PrinterFeatures IPrintManager.GetPrinterFeatures(PrinterType printerType)
        {
            return GetPrinterFeatures(printerType);
        }

        /// <summary>
        /// Установка имени кассира на ДУ/ПД.
        /// </summary>
        /// <param name="cashierName">Имя кассира.</param>
        public void SetCashierName(string cashierName)
        {
            try
            {
                DeviceManager.PrintManager.SetCashierName(cashierName);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Печатает штриход на ДУ/ПД.
        /// </summary>
        /// <param name="barcode">Штрих-код</param>
        public void PrintBarcode(string barcode)
        {
            try
            {
                DeviceManager.PrintManager.PrintBarcode(barcode);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        /// <summary>
        /// Печатает текстовый документ на выбраном принтере
        /// </summary>
        /// <param name="document">Массив строк для печати
        /// Заменяемые параметры указываются иследующим образом:
        /// «%(Имя_используемого_параметра)»
        /// Например : 
        /// «Из: %(FromWho), количество:%(Count), пароль:%(Password)».
        /// Неиспользуемые параметры указывать не обязательно</param>
        /// <param name="printerType">Тип печатающего устройства (0-Fiscal, 1-Text, 2-Secondary)</param>
        public void PrintTextDoc(string[] document, PrinterType printerType)
        {
            try
            {
                // Unlike GetPrinterFeatures, this maps by casting the enum value, so the numeric
                // values of both PrinterType enums must match (0 Fiscal, 1 Text, 2 Secondary). A
                // value outside these three prints nothing.
                switch (printerType)
                {
                    case PrinterType.Fiscal:
                        DeviceManager.PrintManager.PrintTextDoc(document, (DeviceManagement.PrintManager.PrinterType)PrinterType.Fiscal);
                        break;
                    case PrinterType.Text:
                        DeviceManager.PrintManager.PrintTextDoc(document, (DeviceManagement.PrintManager.PrinterType)PrinterType.Text);
                        break;
                    case PrinterType.Secondary:
                        DeviceManager.PrintManager.PrintTextDoc(document, (DeviceManagement.PrintManager.PrinterType)PrinterType.Secondary);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Открывает денежный ящик.
        /// </summary>
        public void OpenDrawer()
        {
            try
            {
                DeviceManager.PrintManager.OpenDrawer();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Cash payment
        /// </summary>
        /// <param name="sum">Sum</param>
        /// <param name="currencySum">Сумма в валюте</param>
        /// <param name="currencyId">Номер валюты</param>
        public void CashOut(Money sum, decimal currencySum = 0, int currencyId = -1)
        {
            try
            {
                // Only the amount in base money is passed to the device; currencySum and
                // currencyId are not forwarded.
                DeviceManager.PrintManager.CashOut(sum);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Внесено наличных  
        /// </summary>
        /// <param name="sum">Sum</param>
        /// <param name="currencySum">Сумма в валюте</param>
        /// <param name="currencyId">Номер валюты</param>
        public void CashIn(Money sum, decimal currencySum = 0, int currencyId = -1)
        {
            try
            {
                // As with CashOut, only the money sum reaches the device.
                DeviceManager.PrintManager.CashIn(sum);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new DeviceException(ex.Message, ex);
            }
        }
        public bool CheckPrinterAvailability()
        {
            // Always reports the printer as available, without querying any device.
            return true;
        }

        #endregion

        /// <summary>
        /// Prints in a fixed order: primary receipt, secondary receipt, then the ticket and cash
        /// in/out steps. Each step sets its flag on the receipt, so a later call after a failure
        /// can see what already completed.
        /// </summary>
        protected virtual void PrintDocuments(IReceiptPrint receipt, DocumentForPrint primaryReceipt,
            DocumentForPrint secondaryReceipt)
        {
            if (primaryReceipt != null)
            {
                DeviceManager.PrintManager.PrintDocument(primaryReceipt);
                // Only fiscal prints return fiscal info. The fiscal number, print time and the
                // device's last Z-report number are then stored on the receipt, with an empty
                // fourth value.
                if (primaryReceipt.FiscalPrintInfo != null)
                {
                    receipt.SetExtPrintData(primaryReceipt.FiscalPrintInfo.FiscalNumber,
                                            primaryReceipt.FiscalPrintInfo.TimePrint,
                                            DeviceManager.PrintManager.LastZRepNum, "");
                }
                receipt.PrimaryReceiptPrinted = true;
            }
            if (secondaryReceipt != null)
            {
                DeviceManager.PrintManager.PrintDocument(secondaryReceipt);
                receipt.SecondaryReceiptPrinted = true;
            }
            //печать сориентированных
            if (!receipt.TicketsPrinted)
            {
                // Each uncancelled ticket item not yet printed is marked as printed. Items that
                // are cancelled, not tickets or already marked are left unchanged.
                foreach (ReceiptItem receiptItem in receipt.ReceiptItems)
                {
                    if (!receiptItem.IsCancel && receiptItem.IsTicket && !receiptItem.TicketPrinted)
                        receiptItem.TicketPrinted = true;
                }
            }
            //печать внесений и выплат
            if (!receipt.CashIOPrinted)
            {
                // Any receipt type other than In is treated as cash out. Both directions use the
                // receipt's CashIOSum.
                if (receipt.Type == ReceiptType.In)
                {
                    DeviceManager.PrintManager.CashIn(receipt.CashIOSum);
                }
                else
                {
                    DeviceManager.PrintManager.CashOut(receipt.CashIOSum);
                }
                // The flag is set only after the device call succeeds, so a failed cash operation
                // stays pending.
                receipt.CashIOPrinted = true;
            }
        }

        private PrintDocType ConvertReceiptTypeToPrintDocType(ReceiptType receiptType)
        {
            // Sale maps to a fiscal document and Return to a fiscal return. Letter and every other
            // type map to a plain text document.
            switch (receiptType)
            {
                case ReceiptType.Sale:
                    return PrintDocType.FiscalDocument;
                case ReceiptType.Return:
                    return PrintDocType.FiscalReturn;
                case ReceiptType.Letter:
                    return PrintDocType.TextDocument;
                default:
                    return PrintDocType.TextDocument;

            }
        }

        public void CloseOrder(Money sum)
        {
        }

        public void DiscountOrder(Money sum)
        {
        }
    }
}
