/*
 * Drives a cash top-up of a client's basic account from the dialog. Show prepares a new action
 * document, Charge validates the amount and asks for confirmation, and RunActionDocument performs
 * the steps, each guarded by a flag in the document. RestoreActionDocument reruns the same steps
 * for a document recovered after a restart. The processing service and the printing helper are
 * created lazily on first use.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;
    using System.Collections;

    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Entities.ActionDocument;
    using ProcessingCashDesk.Entities.DocumentPrint;
    using ProcessingCashDesk.Services.ActionDocumentServiceManagement;
    using ProcessingCenter.AccountManagement;
    using ProcessingCenter.Service;
    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.Entities;
    using QuaneRen.MP2003.Globals.CashDesk;
    using Client = QuaneRen.MP2003.Entities.Client;
    using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;

    /// <summary>
    /// Пополнение основного счёта клиента из замкнутого контура: документ в процессинг, чек пополнения
    /// и запись в продажи. Каждый шаг отмечается в документе действия и сохраняется в ячейке кассы,
    /// так что прерванное пополнение продолжается после перезапуска без повтора.
    /// </summary>
    public class ChargeLoopController : GuiController<IChargeLoopPresenter>
    {
        /// <summary>
        /// Null until Show or RestoreActionDocument; BasicAccount and Client read through it and
        /// return null before then.
        /// </summary>
        private ChargeAccountActionDocument actionDocument;
        /// <summary>
        /// Only kept for the view; the charge itself never touches it.
        /// </summary>
        private Account bonusAccount;
        private CommonOpenLoopController commonOpenLoopController;
        private IAccountService accountService;

        public ChargeLoopController(ISession session) : base(session)
        {
        }

        public Account BasicAccount
        {
            get { return actionDocument == null ? null : actionDocument.Account; }
        }

        public Account BonusAccount
        {
            get { return bonusAccount; }
        }

        public Client Client
        {
            get { return actionDocument == null ? null : actionDocument.Client; }
        }

        public void Show(Account basicAccount, Account bonusAccount, Client client)
        {
            // Without a basic account there is nothing to charge, so the window is not opened and
            // the previous document is kept.
            if (basicAccount == null)
            {
                return;
            }
            actionDocument = new ChargeAccountActionDocument();
            actionDocument.Account = basicAccount;
            actionDocument.Client = client;
            this.bonusAccount = bonusAccount;
            Show();
        }

        public void Cancel()
        {
            FormResult = FormResult.Cancel;
            Hide();
        }

        /// <summary>
        /// Пополняет счёт на sum наличными. Кредитный счёт пополняется не больше его долга. Окно остаётся
        /// открытым при отказе или ошибке.
        /// </summary>
        public bool Charge(Money sum)
        {
            // Zero and negative amounts are rejected before anything is asked or sent.
            if (sum <= new Money(0))
            {
                MessageService.ShowWarning(CultureStrings.IncorrectOperationSum, CultureStrings.WarningCaption);
                return false;
            }
            Account account = BasicAccount;
            // A credit account's sum is its debt here: with AccountSum 100, a charge of 150 is
            // refused while 100 is allowed.
            if (account.AccountTypeValue == AccountTargetType.Credit && account.AccountSum < sum)
            {
                MessageService.ShowWarning(CultureStrings.ChargeSumIsGreaterAccountSum, CultureStrings.WarningCaption);
                return false;
            }
            // The client name is left empty when the document has no client.
            string question = string.Format(CultureStrings.IsAccountCharge, sum.ToString("F"), account.CurrencyName,
                account.AccountTypeName, Client == null ? string.Empty : Client.ClientName);
            if (!MessageService.ShowQuestion(question, CultureStrings.QuestionCaption))
            {
                return false;
            }

            // Сумма и оплата задаются один раз: повтор после ошибки продолжает тот же документ.
            if (!actionDocument.DocumentSaved)
            {
                actionDocument.Summa = sum;
                actionDocument.Payment = new PaymentInfo(PaymentType.Cash, sum);
            }
            try
            {
                // If a step throws, the saved document keeps the flags of completed steps, so a
                // repeated Charge skips them.
                Presenter.ShowWait(CultureStrings.ProcessingServerWait, delegate()
                {
                    RunActionDocument();
                });
            }
            catch (Exception err)
            {
                MessageService.ShowAndLogException(err);
                return false;
            }
            // FormResult becomes Ok only after all steps ran.
            FormResult = FormResult.Ok;
            Hide();
            return true;
        }

        /// <summary>
        /// Продолжает прерванное пополнение с первого невыполненного шага.
        /// </summary>
        public void RestoreActionDocument(ChargeAccountActionDocument document)
        {
            // The recovered document replaces any current one; its amount and payment are used as
            // saved.
            actionDocument = document;
            Presenter.ShowWait(CultureStrings.ActionDocumentRuning, delegate()
            {
                RunActionDocument();
            });
        }

        private void RunActionDocument()
        {
            // Built before the steps from the document's client, account and amount, and sent with
            // AccountCharged only after every step succeeded.
            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.ClientInfo, actionDocument.Client);
            eventInfo.Add(CashDeskEventInfo.AccountItem, actionDocument.Account);
            eventInfo.Add(CashDeskEventInfo.AccountSum, actionDocument.Summa);
            // Документ в ячейке до первого шага: прерванное пополнение будет предложено после перезапуска.
            actionDocument.DocumentSaved = true;
            actionDocument.IsCanCancel = false;
            SaveActionDocument();

            if (!actionDocument.AccountCharged)
            {
                Presenter.SetWaitText(CultureStrings.ProcessingServerWait);
                AddDocument document = new AddDocument(AccountDocSource.ActionDocument, Guid.NewGuid(),
                    actionDocument.Account.AccountID, actionDocument.Summa.DecimalAmount);
                document.SAreaID = Profile.SareaId;
                document.SystemID = Profile.CashDeskId;
                AccountService.ProcessDocument(document, false);
                // Each flag is set and saved right after its step, so a restart repeats no step
                // that finished and was saved.
                actionDocument.AccountCharged = true;
                SaveActionDocument();
            }
            if (!actionDocument.ReceiptPrinted)
            {
                Presenter.SetWaitText(CultureStrings.ReceiptClosing);
                // The last argument is true only for a deposit account.
                CommonOpenLoopController.PrintChargeAccountDocument(actionDocument.Summa, actionDocument.Payment,
                    actionDocument.Account.AccountTypeValue == AccountTargetType.Deposit);
                actionDocument.ReceiptPrinted = true;
                SaveActionDocument();
            }
            // The stored document is deleted only when every step is done; an exception before
            // this leaves it for RestoreActionDocument.
            ActionDocumentService.UniqueInstance.ChargeAccountActionDocument.Delete();
            CashDeskSys.EventCenter.SendEvent(CashDeskEvents.AccountCharged, eventInfo);
        }

        private void SaveActionDocument()
        {
            ActionDocumentService.UniqueInstance.ChargeAccountActionDocument.Save(actionDocument);
        }

        private CommonOpenLoopController CommonOpenLoopController
        {
            get
            {
                // Created once per controller and shared by later prints.
                if (commonOpenLoopController == null)
                {
                    commonOpenLoopController = new CommonOpenLoopController(Session);
                }
                return commonOpenLoopController;
            }
        }

        private IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    // The ?? fallback gives a timeout of 5 when WcfTimeout is not set; the service
                    // is created once and reused.
                    int timeout = Profile.Parameters.GetIntParameter(CashPvg.WcfTimeout) ?? 5;
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], timeout);
                }
                return accountService;
            }
        }
    }
}
