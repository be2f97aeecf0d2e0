/*
 * Closes a client's credit account at the cash desk. Show takes the account sum as the debt and
 * builds a fiscal receipt for it, CloseAccount forms the cash payment and runs the steps, and
 * Cancel, once a document is formed, either finishes or deletes it. LoadClientSales separately
 * builds a non-fiscal statement of the client's credit purchases. The actionDocumentFormed flag
 * ties these together: while it is true, Cancel does not simply close the window.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;
    using System.Collections;

    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Controllers.PrintManagement;
    using ProcessingCashDesk.DocumentPrint;
    using ProcessingCashDesk.Entities.ActionDocument;
    using ProcessingCashDesk.Entities.DocumentPrint;
    using ProcessingCashDesk.Gateways;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using ProcessingCenter.AccountManagement;
    using ProcessingCenter.Service;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.Entities;
    using QuaneRen.MP2003.Globals.CashDesk;
    using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;

    /// <summary>
    /// Закрытие кредитного счёта клиента: клиент вносит долг, долг гасится в процессинге, счёт
    /// закрывается, печатается и пишется в продажи чек погашения. Шаги отмечаются в документе действия
    /// в ячейке кассы (как у CloseDepositAccountController), прерванное закрытие продолжается после
    /// перезапуска.
    /// </summary>
    public class CloseCreditAccountController : GuiController<ICloseCreditAccountPresenter>
    {
        /// <summary>
        /// Created up front, so BasicAccount and Debt are usable before any restore; Clear and
        /// RestoreActionDocument replace it.
        /// </summary>
        private CloseCreditActionDocument actionDocument = new CloseCreditActionDocument();
        /// <summary>
        /// True once the payment is formed or a document is restored; DeleteActionDocument and
        /// Clear reset it.
        /// </summary>
        private bool actionDocumentFormed;
        private Account bonusAccount;
        private Account pawningAccount;
        private IAccountService accountService;

        public CloseCreditAccountController(ISession session) : base(session)
        {
        }

        internal Account BasicAccount
        {
            get { return actionDocument.BasicAccount; }
            set { actionDocument.BasicAccount = value; }
        }

        internal Account BonusAccount
        {
            get { return bonusAccount; }
            set { bonusAccount = value; }
        }

        internal Account PawningAccount
        {
            get { return pawningAccount; }
            set { pawningAccount = value; }
        }

        /// <summary>
        /// Долг клиента: сумма кредитного счёта.
        /// </summary>
        public Money Debt
        {
            // Set by Show from the account sum; a restored document brings its own value.
            get { return actionDocument.CashInSum; }
        }

        internal void Clear()
        {
            actionDocument = new CloseCreditActionDocument();
            bonusAccount = null;
            pawningAccount = null;
            actionDocumentFormed = false;
        }

        public override void Show()
        {
            if (BasicAccount == null)
            {
                return;
            }
            // The debt is taken from the account sum at the moment the window opens, before the
            // receipt is built.
            actionDocument.CashInSum = BasicAccount.AccountSum;
            Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate()
            {
                actionDocument.Receipt = CreateDebtReceipt(Debt);
            });
            base.Show();
        }

        public void Cancel()
        {
            // If the cashier agrees to continue, the loop ends and the steps run. If not, and they
            // agree to clear, the document is deleted and the window closes. Refusing both repeats
            // the first question.
            if (actionDocumentFormed)
            {
                // Как у депозита: прерванное закрытие либо продолжается, либо удаляется по согласию кассира.
                while (!MessageService.ShowWarningConfirm(CultureStrings.ActionDocumentNotClosed))
                {
                    if (MessageService.ShowWarningConfirm(CultureStrings.ClearActionDocumenQuestion))
                    {
                        DeleteActionDocument();
                        Hide(FormResult.Cancel);
                        return;
                    }
                }
                Presenter.ShowWait(string.Empty, delegate()
                {
                    RunActionDocument();
                });
                return;
            }
            // With no formed document there is nothing to finish, so the window just closes.
            Hide(FormResult.Cancel);
        }

        /// <summary>
        /// Гасит долг и закрывает счёт.
        /// </summary>
        public void CloseAccount()
        {
            if (!MessageService.ShowQuestion(string.Format(CultureStrings.IsAccountClose, BasicAccount.AccountNumber),
                CultureStrings.QuestionCaption))
            {
                return;
            }
            // Forming and running happen under one wait screen; forming is skipped when the
            // document was already formed, so a repeated call continues the same receipt and
            // payment.
            Presenter.ShowWait(string.Empty, delegate()
            {
                FormActionDocument();
                RunActionDocument();
            });
            Hide(FormResult.Ok);
        }

        public void RestoreActionDocument(CloseCreditActionDocument document)
        {
            actionDocument = document;
            // Marked as formed so that Cancel will not drop it without asking.
            actionDocumentFormed = true;
            Presenter.ShowWait(string.Empty, delegate()
            {
                RunActionDocument();
            });
        }

        /// <summary>
        /// Выписка клиенту: покупки в кредит за период отчёта (OpenLoopReport часов для счёта не этой
        /// кассы, иначе за всё время) - списания со счёта минус погашения.
        /// </summary>
        internal DocumentForPrint LoadClientSales(Account basicAccount, Account bonusAccount, Account pawningAccount)
        {
            // Clear discards any current document and accounts, so calling this while a close is
            // open replaces its state.
            Clear();
            BasicAccount = basicAccount;
            BonusAccount = bonusAccount;
            PawningAccount = pawningAccount;
            Money debit, credit;
            // A missing OpenLoopReport gives 0, which selects the all-time sum; a value of 24 on a
            // non-local account limits the sums to the last 24 hours.
            int hours = Profile.Parameters.GetIntParameter(CashPvg.OpenLoopReport) ?? 0;
            if (!BasicAccount.IsLocal && hours > 0)
            {
                DateTime now = DateTime.Now;
                AccountService.GetAccountSum(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID,
                    now.AddHours(-hours), now, out debit, out credit);
            }
            else
            {
                AccountService.GetAccountSum(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID,
                    out debit, out credit);
            }
            // With debit 500 and credit 200 the statement shows 300.
            DocumentForPrint receipt = CreateDebtReceipt(debit - credit);
            // Overrides the fiscal receipt type set by CreateDebtReceipt, so the statement is a
            // non-fiscal charge-account document.
            receipt.Type = PrintDocType.ChargeAccountDoc;
            receipt.IsFiscal = false;
            return receipt;
        }

        private void Hide(FormResult formResult)
        {
            FormResult = formResult;
            Hide();
        }

        private DocumentForPrint CreateDebtReceipt(Money sum)
        {
            // A fresh PrintController serves as both print dependencies of the creator.
            PrintController printController = new PrintController(Session);
            PrintDocumentCreator creator = new PrintDocumentCreator(Session.PermissionChecker, printController, printController, Profile);
            DocumentForPrint receipt = creator.CreateReceipt(sum);
            receipt.Type = PrintDocType.Receipt;
            receipt.IsFiscal = true;
            return receipt;
        }

        private void FormActionDocument()
        {
            if (actionDocumentFormed)
            {
                return;
            }
            Presenter.SetWaitText(CultureStrings.FromActionDocument);
            // Any earlier payments are replaced by one cash payment equal to the receipt total.
            actionDocument.Receipt.Payments.Clear();
            actionDocument.Receipt.Payments.Add(new PaymentInfo(PaymentType.Cash, actionDocument.Receipt.ReceiptSum));
            actionDocumentFormed = true;
        }

        /// <summary>
        /// Шаги: погашение долга, закрытие счёта, печать чека, запись в продажи. Флаг каждого шага
        /// сохраняется сразу после него; документ удаляется, когда выполнены все.
        /// </summary>
        private void RunActionDocument()
        {
            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.BasicAccount, BasicAccount);
            Presenter.SetWaitText(CultureStrings.AccountClosing);
            // Each flag is saved right after its step, so a restart skips finished steps; with
            // zero debt no processing document is sent, yet DebtPaid is still set.
            if (!actionDocument.DebtPaid)
            {
                if (Debt > new Money(0))
                {
                    AddDocument document = new AddDocument(AccountDocSource.ActionDocument, Guid.NewGuid(), BasicAccount.AccountID, Debt.DecimalAmount);
                    document.SAreaID = Profile.SareaId;
                    document.SystemID = Profile.CashDeskId;
                    AccountService.ProcessDocument(document, false);
                }
                actionDocument.DebtPaid = true;
                SaveActionDocument();
            }
            if (!actionDocument.BasicAccountClosed)
            {
                // Closing comes after the debt step, so the account is closed only once the debt
                // document was processed or not needed.
                AccountService.CloseAccount(BasicAccount.AccountID, true);
                actionDocument.BasicAccountClosed = true;
                SaveActionDocument();
            }
            Presenter.SetWaitText(CultureStrings.ReceiptClosing);
            // A zero receipt total skips both printing and the sales record; their flags stay
            // false, which does not block the deletion below.
            if (!actionDocument.ReceiptPrinted && actionDocument.Receipt.ReceiptSum != new Money(0))
            {
                DeviceManager.PrintManager.PrintDocument(actionDocument.Receipt);
                actionDocument.ReceiptPrinted = true;
                SaveActionDocument();
            }
            if (!actionDocument.ReceiptSaved && actionDocument.Receipt.ReceiptSum != new Money(0))
            {
                GetGateway<ISalesGateway>().Save(actionDocument.Receipt);
                actionDocument.ReceiptSaved = true;
                SaveActionDocument();
            }
            // Runs only after all steps, since any exception above leaves the document stored for
            // RestoreActionDocument.
            DeleteActionDocument();
            CashDeskSys.EventCenter.SendEvent(CashDeskEvents.CashDesk_AccountClosed, eventInfo);
        }

        private void SaveActionDocument()
        {
            ActionDocumentService.UniqueInstance.CloseCreditActionDocument.Save(actionDocument);
        }

        private void DeleteActionDocument()
        {
            ActionDocumentService.UniqueInstance.CloseCreditActionDocument.Delete();
            // Resetting the flag lets Cancel close the window without asking again.
            actionDocumentFormed = false;
        }

        private IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    // Uses its own timeout parameter, CashOpenLoopExtTimeOut, with 5 as fallback;
                    // the service is created once per controller.
                    int timeout = Profile.Parameters.GetIntParameter(CashPvg.CashOpenLoopExtTimeOut) ?? 5;
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], timeout);
                }
                return accountService;
            }
        }
    }
}
