/*
 * Holds the shared account logic for the credit or deposit open-account action documents, and for
 * printing charge documents. OpenAccounts creates up to three accounts for a client: main, bonus
 * and pawning. Each one is either opened at once through the remote account service or queued as a
 * local request. The action document is saved after each account, so a repeated run skips accounts
 * already done. The pawning properties read the pawning article and its price from profile
 * parameters and the sales area's price level. The remote service is created lazily and kept for
 * the controller's lifetime.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    using System;
    using System.Collections;

    using CommonUnits.ControllerManagement;
    using CommonUnits.EntityBase;
    using CommonUnits.DataAccess;
    using CommonUnits.SessionManagement;
    using ProcessingCashDesk.Entities;    
    using ProcessingCashDesk.Entities.ActionDocument;
    using ProcessingCashDesk.Gateways;
    using ProcessingCashDesk.Entities.DocumentPrint;
    using ProcessingCashDesk.DocumentPrint;
    using QuaneRen.MP2003.Entities;
    using QuaneRen.MP2003.Gateways;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.Globals.CashDesk;
    using ProcessingCashDesk.Controllers.PrintManagement;
    using ProcessingCenter.AccountManagement;
    using ProcessingCenter.Service;
    using QuaneRen.Globals.Units;
    using Log = QuaneRen.Globals.Log;
    using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;

    internal class CommonOpenLoopController : CommonController
    {
        /// <summary>
        /// Backing field for AccountService; it stays null until first use.
        /// </summary>
        IAccountService accountService;
        #region Ctor

        public CommonOpenLoopController(ISession session) : base(session) { }

        #endregion Ctor

        #region Public

        /// <summary>
        /// Reads the boolean pawning-money parameter. When it is off, PawningSum returns zero and
        /// PawningArticle returns null without touching any gateway.
        /// </summary>
        internal bool IsGettingPawningAccessible
        {
            get
            {
                return Profile.Parameters[CashPvg.UsePawningMoneyGetting];
            }
        }

        /// <summary>
        /// The price is the pack price of the pawning article's current pack at the sales area's
        /// price level. A missing sales area, price level or price record throws
        /// MPControllerException instead of returning zero. Exceptions from PawningArticle pass
        /// through unchanged.
        /// </summary>
        internal Money PawningSum
        {
            get
            {
                if (!IsGettingPawningAccessible)
                {
                    return new Money(0);
                }

                Article article = PawningArticle;

                SArea sarea = GetGateway<ISAreaGateway>().Load(Profile.SareaId);

                if (sarea == null)
                {
                    throw new MPControllerException(CultureStrings.SAreaNotFound);
                }

                if (sarea.PriceLevel == null)
                {
                    throw new MPControllerException(CultureStrings.SAreaPriceLevelNotFound);
                }

                PackPrc packPrc = GetGateway<IPackPrcGareway>().Load(article.CurrentPack, sarea.PriceLevel);

                if (packPrc == null)
                {
                    throw new MPControllerException(CultureStrings.PackPrcNotFound);
                }

                return packPrc.PackPrice;
            }
        }

        /// <summary>
        /// Each read loads the article again by the pawning article code parameter; nothing is
        /// cached.
        /// </summary>
        internal Article PawningArticle
        {
            get
            {
                if (!IsGettingPawningAccessible)
                {
                    return null;
                }

                if (!Profile.Parameters.GetIntParameter(CashPvg.PawningMoneyGettingArtCode).HasValue)
                {
                    throw new MPControllerException(CultureStrings.PawningArtNotSpecify);
                }

                Article article = GetGateway<IArticleGateway>().LoadFullArticle(Profile.Parameters.GetIntParameter(CashPvg.PawningMoneyGettingArtCode).Value);

                if (article == null)
                {
                    throw new MPControllerException(CultureStrings.PawningArtNotFound);
                }

                // An article that loads but is incomplete is reported as not found. The entity
                // error is logged and wrapped, with its message appended on a new line.
                try
                {
                    article.CheckFillData();
                }
                catch (MPEntityException ex)
                {
                    Log.Write(ex, this);
                    throw new MPControllerException(CultureStrings.PawningArtNotFound + Environment.NewLine + ex.Message, ex);
                }

                return article;
            }
        }

        /// <summary>
        /// Preconditions are checked before any work: a client, a profile currency and all three
        /// account type parameters must exist. Otherwise the method throws and nothing is created.
        /// </summary>
        public void OpenAccounts(OpenClosedLoopActionDocument actionDocument)
        {
            if (actionDocument.Client == null)
            {
                throw new ArgumentNullException("Client");
            }

            if (!Profile.CurrencyId.HasValue)
            {
                throw new ArgumentNullException("BaseCurrencyID");
            }

            if (!Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).HasValue)
            {
                throw new MPControllerException(CultureStrings.MainAccountTypeNotSpecify);
            }

            if (!Profile.Parameters.GetIntParameter(CashPvg.BonusAccountTypeID).HasValue)
            {
                throw new MPControllerException(CultureStrings.BonusAccountTypeNotSpecify);
            }

            if (!Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).HasValue)
            {
                throw new MPControllerException(CultureStrings.PawningAccountTypeNotSpecify);
            }

            // Set when at least one account went to the local request queue, so the user is told
            // afterwards that the opening is still pending.
            bool showMassage = false;
            // These stay null for any account whose opened flag was already set, and the event
            // below carries those nulls.
            Account basicAccount = null;
            Account bonusAccount = null;
            Account pawningAccount = null;

            Presenter.ShowWait(CultureStrings.ProcessingServerWait, delegate()
            {
                // Asked once per run. The answer decides, for every account, whether it is opened
                // directly or queued.
                bool isRoot = AccountService.GetIsRootProcessing();
                Presenter.SetWaitText(CultureStrings.ActionDocumentRuning);

                if (!actionDocument.BasicAccountOpened)
                {
                    basicAccount = CreateAccount(Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).Value, actionDocument.Summa,
                        actionDocument.Comment, actionDocument.Client);

                    showMassage |= OpenAccount(isRoot, basicAccount);
                    // The flag is set and the document saved right after each account. If a later
                    // step throws, a retry with the same document skips the accounts already
                    // opened instead of creating them twice.
                    actionDocument.BasicAccountOpened = true;
                    SaveOpenClosedLoopActionDocument(actionDocument);
                }

                if (!actionDocument.BonusAccountOpened)
                {
                    bonusAccount = CreateAccount(Profile.Parameters.GetIntParameter(CashPvg.BonusAccountTypeID).Value, actionDocument.BonusSum, string.Empty,
                        actionDocument.Client);

                    showMassage |= OpenAccount(isRoot, bonusAccount);
                    actionDocument.BonusAccountOpened = true;
                    SaveOpenClosedLoopActionDocument(actionDocument);
                }

                if (!actionDocument.PawningAccountOpened)
                {
                    pawningAccount = CreateAccount(Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).Value,
                        actionDocument.PawningSum, string.Empty, actionDocument.Client);

                    showMassage |= OpenAccount(isRoot, pawningAccount);
                    actionDocument.PawningAccountOpened = true;
                    SaveOpenClosedLoopActionDocument(actionDocument);
                }
            });

            // Sent once the wait delegate returns, even when all three accounts had been opened
            // before and nothing new was created.
            Hashtable hash = new Hashtable();
            hash.Add(CashDeskEventInfo.Client, actionDocument.Client);
            hash.Add(CashDeskEventInfo.MainAccount, basicAccount);
            hash.Add(CashDeskEventInfo.BonusAccount, bonusAccount);
            hash.Add(CashDeskEventInfo.PawningAccount, pawningAccount);

            CashDeskSys.EventCenter.SendEvent(CashDeskEvents.ClosedLoopOpenAccount, hash);

            //Открытие закончилось
            if (showMassage)
            {
                MessageService.ShowInfo(Controllers.CultureStrings.WaitGlobalAccountOpenning);
            }
        }

        /// <summary>
        /// Prints and stores a receipt for a charge of the given sum that carries the single given
        /// payment.
        /// </summary>
        public void PrintChargeAccountDocument(Money sum, PaymentInfo payment, bool isDeposit)
        {
            this.Presenter.ShowWait(CultureStrings.ReceiptClosing, delegate()
                {
                    PrintController printController = new PrintController(base.Session);
                    PrintDocumentCreator printDocumentCreator = new PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
                    DocumentForPrint chargeAccountDocument = printDocumentCreator.CreateChargeAccountDocument(sum);
                    chargeAccountDocument.Type = PrintDocType.Receipt;
                    chargeAccountDocument.IsFiscal = true;
                    chargeAccountDocument.Payments.Add(payment);

                    // Cash, debit card and present card payments open the drawer. Debit and
                    // present card payments also make the document non-fiscal. Cash, and any
                    // payment type not listed here, keeps the document fiscal.
                    if (payment.PaymentType == PaymentType.Cash || payment.PaymentType == PaymentType.ByDebitCard || payment.PaymentType == PaymentType.ByPresentCard)
                    {
                        new Controllers.WorkDayManagement.OpenCashBoxController(Session)
                            .OpenDrawer();
                    }

                    if (payment.PaymentType == PaymentType.ByDebitCard || payment.PaymentType == PaymentType.ByPresentCard)
                    {
                        chargeAccountDocument.IsFiscal = false;
                    }

                    this.DeviceManager.PrintManager.PrintDocument(chargeAccountDocument);

                    // The document is saved only after printing, so an exception from the print
                    // manager leaves it unsaved.
                    this.GetGateway<ISalesGateway>().Save(chargeAccountDocument);
                }
                );
        }

        #endregion Public

        #region Private

        /// <summary>
        /// Persists the document through the service for its credit or deposit subtype; any other
        /// subtype is not saved but still gets the flags below. Once the first account is
        /// processed, the document is marked saved and can no longer be cancelled.
        /// </summary>
        private void SaveOpenClosedLoopActionDocument(OpenClosedLoopActionDocument actionDocument)
        {
            if (actionDocument is OpenCreditActionDocument)
            {
                Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.OpenCreditActionDocument.Save((OpenCreditActionDocument)actionDocument);
            }
            else if (actionDocument is OpenDepositActionDocument)
            {
                Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.OpenDepositActionDocument.Save((OpenDepositActionDocument)actionDocument);
            }

            actionDocument.DocumentSaved = true;
            actionDocument.IsCanCancel = false;
        }

        /// <summary>
        /// Returns true only when the account was queued, which is what makes OpenAccounts show the
        /// pending message. On a root processing server, or for an account marked local, the
        /// account is opened at once.
        /// </summary>
        private bool OpenAccount(bool isRootServer, Account account)
        {
            if (isRootServer || account.IsLocal)
            {
                Presenter.SetWaitText(CultureStrings.ProcessingServerWait);
                SaveAccountDirectly(account);
                return false;
            }
            else
            {
                SaveAccountRequest(account);
                return true;
            }
        }

        /// <summary>
        /// Builds an unsaved account from the client and the profile, and OpenAccount then decides
        /// how it is persisted. The second argument to CreateNew is true only when the client type
        /// is ClientGrpType.FizExtended.
        /// </summary>
        private Account CreateAccount(int accountTypeID, Money balance, string comment, Client client)
        {
            IAccountGateway accountGateway = Session.GetGateway<IAccountGateway>();

            Account account = accountGateway.CreateNew(client.ClientID, client.ClientTypeValue == ClientGrpType.FizExtended);

            account.AccountSum = balance;
            account.Comment = comment;
            account.IsBlocked = false;
            account.IsClosed = false;
            account.MaxCredit = new Money(0);
            account.OpenTime = DateTime.Now;
            account.Currency = Session.GetGateway<ICurrencyGateway>().LoadByID(Profile.CurrencyId.Value);
            account.AccountType = Session.GetGateway<IAccountTypeGateway>().LoadByID(accountTypeID);

            // Only Type_Property accounts take the type's max credit; all others keep zero. A null
            // account type also leaves max credit at zero.
            if (account.AccountType != null)
            {
                if (account.AccountTypeValue == AccountTargetType.Type_Property)
                {
                    account.MaxCredit = account.AccountType.MaxCredit;
                }
            }

            // A non-local pawning account always starts with a zero balance, whatever sum the
            // document carries.
            if (Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).Value == account.AccountTypeID && !account.IsLocal)
            {
                account.AccountSum = new Money(0);
            }

            return account;
        }

        /// <summary>
        /// Queues an open-account request for the local processing system instead of calling the
        /// remote service.
        /// </summary>
        private void SaveAccountRequest(Account account)
        {
            ILocalRequestGateway localRequestGateway = Session.GetGateway<ILocalRequestGateway>();
            LocalRequest request = localRequestGateway.CreateNew(Profile.SareaId, Profile.CashDeskId);
            request.TargetSystem = (int)SystemType.LocalProcessing;
            request.RequestType = (int)RequestType.OpenAccount;
            request.AddRequestItem(new RequestItem(RequestDataType.ClientID, account.ClientID));
            request.AddRequestItem(new RequestItem(RequestDataType.CurrencyID, account.CurrencyID));
            request.AddRequestItem(new RequestItem(RequestDataType.AccountTypeID, account.AccountTypeID));       
            request.AddRequestItem(new RequestItem(RequestDataType.Comment, account.Comment));
            request.AddRequestItem(new RequestItem(RequestDataType.IsBlocked, DataMapperHelper.BoolToDbData(account.IsBlocked)));
            request.AddRequestItem(new RequestItem(RequestDataType.OpenSource, (int)AccountDocSource.Client));

            // The opening balance is sent only for Type_Activ accounts, and the max credit only
            // for Type_Property accounts. Other types carry neither.
            if (account.AccountTypeValue == AccountTargetType.Type_Activ)
            {
                request.AddRequestItem(new RequestItem(RequestDataType.AccountSum, account.AccountSum.Amount));
            }

            if (account.AccountTypeValue == AccountTargetType.Type_Property)
            {
                request.AddRequestItem(new RequestItem(RequestDataType.MaxCredit, account.MaxCredit.Amount));
            }

            localRequestGateway.Save(request);
        }

        /// <summary>
        /// Opens the account through the remote service. It then posts any starting balance as a
        /// separate document against the returned account id.
        /// </summary>
        private void SaveAccountDirectly(Account account)
        {
            Guid accountId = Guid.Empty;

            if (account.AccountTypeValue == AccountTargetType.Type_Property)
            {
                accountId = AccountService.OpenCreditAccount(account.AccountTypeID, account.CurrencyID, account.ClientID, account.MaxCredit.DecimalAmount, account.Comment, account.IsBlocked);
            }
            else
            {
                accountId = AccountService.OpenAccount(account.AccountTypeID, account.CurrencyID, account.ClientID, account.Comment, account.IsBlocked);
            }

            // A non-local pawning account is opened empty and gets no balance document;
            // CreateAccount has already zeroed its sum.
            if (this.Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).Value == account.AccountTypeID && !account.IsLocal)
            {
                return;
            }

            // A balance is posted only when it is positive and the account is not blocked. A
            // property account gets a SubDocument and any other type an AddDocument. Each document
            // has a fresh id and the profile's sales area and cash desk.
            if (account.AccountSum.DecimalAmount > 0 && !account.IsBlocked)
            {
                SimpleActionDocument document = null;

                if (account.AccountTypeValue == AccountTargetType.Type_Property)
                {
                    document = new SubDocument(AccountDocSource.Client, Guid.NewGuid(), accountId, account.AccountSum.DecimalAmount);
                }
                else
                {
                    document = new AddDocument(AccountDocSource.Client, Guid.NewGuid(), accountId, account.AccountSum.DecimalAmount);
                }

                document.SAreaID = Profile.SareaId;
                document.SystemID = Profile.CashDeskId;

                AccountService.ProcessDocument(document, false);
            }
        }

        #endregion Private

        #region Private

        /// <summary>
        /// Created on first use from the processing server URL parameter and the WcfTimeout
        /// parameter, or 5 when that parameter is unset. The timeout is read only on this first
        /// call, so later parameter changes do not reach the cached service.
        /// </summary>
        private IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    int wcfTimeout = Profile.Parameters.GetIntParameter(CashPvg.WcfTimeout).HasValue ? Profile.Parameters.GetIntParameter(CashPvg.WcfTimeout).Value : 5;
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], wcfTimeout);
                }

                return accountService;
            }
            
        }

        #endregion Private
    }
}
