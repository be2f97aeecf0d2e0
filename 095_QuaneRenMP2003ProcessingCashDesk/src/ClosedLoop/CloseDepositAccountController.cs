/*
 * Closes a client's deposit accounts at the cash desk and prints and stores the receipts this
 * produces. The accounts are a basic one, a bonus one and an optional pawning one.
 * LoadClientSales, or Show through LoadReceiptData, asks the remote account service for the
 * balances and builds the charge receipt. SetPawningReturned may then add or remove a pawning line
 * before CloseAccounts calls FormActionDocument and then RunActionDocument. All working state is
 * kept in a CloseDepositActionDocument that is saved after each completed step.
 * RestoreActionDocument can therefore feed a saved document back in and finish only the steps
 * still open.
 */
namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
    /// <summary>
    /// Most account, receipt and progress values are not held in fields of their own; the
    /// properties below read and write them on actionDocument, so replacing that object resets or
    /// restores them all at once.
    /// </summary>
    public class CloseDepositAccountController : GuiController<ICloseDepositAccountPresenter>
    {
        private QuaneRen.MP2003.ProcessingCenter.Service.IAccountService accountService;
        /// <summary>
        /// Holds the accounts, receipts, cash-in sum and per-step done flags; it is the object
        /// persisted by SaveActionDocument and replaced by Clear or RestoreActionDocument.
        /// </summary>
        private QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.CloseDepositActionDocument actionDocument = new QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.CloseDepositActionDocument();
        /// <summary>
        /// Set once receipts and payments are built or a saved document is restored; while true the
        /// pawning choice is locked, FormActionDocument does nothing and Cancel asks before
        /// discarding.
        /// </summary>
        private bool actionDocumentFormed;
        /// <summary>
        /// Amount owed to the client: the basic account sum for a global account, or the
        /// refund-charge total plus the pawning sum for a local one.
        /// </summary>
        private QuaneRen.Globals.Units.Money clientDebit;
        /// <summary>
        /// Built lazily on the first toggle and then reused, so adding and removing it from the
        /// receipt works on the same instance.
        /// </summary>
        private QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.ReceiptItem pawningReciptItem;
        /// <summary>
        /// Starts true, meaning no pawning line is on the receipt; each permitted call to
        /// SetPawningReturned flips it.
        /// </summary>
        private bool pawningReturned = true;

        private CommonOpenLoopController commonOpenLoopController;

        public CloseDepositAccountController(QuaneRen.MP2003.CommonUnits.SessionManagement.ISession session) : base(session)
        {
        }

        public bool PawningReturned
        {
            get
            {
                return this.pawningReturned;
            }
        }

        public QuaneRen.Globals.Units.Money ClientDebit
        {
            get
            {
                return this.clientDebit;
            }
        }

        /// <summary>
        /// For a non-local basic account nothing is charged at this desk, so the credit is zero and
        /// the whole debit becomes change.
        /// </summary>
        public QuaneRen.Globals.Units.Money ClientCredit
        {
            get
            {
                if (!this.BasicAccount.IsLocal)
                {
                    return new QuaneRen.Globals.Units.Money(0);
                }
                return this.Receipt.ReceiptSum;
            }
        }

        /// <summary>
        /// Worked example: a client debit of 100 and a local receipt of 70 give 30, which
        /// CreateRefundChargeReceipt raises further by CashInSum.
        /// </summary>
        public QuaneRen.Globals.Units.Money ChangeSum
        {
            get
            {
                return this.ClientDebit - this.ClientCredit;
            }
        }

        public bool IsPawningExist
        {
            get
            {
                return this.PawningSum > new QuaneRen.Globals.Units.Money(0);
            }
        }

        /// <summary>
        /// With a formed document the loop keeps asking; confirming the first warning leaves the
        /// loop and finishes the pending steps instead, while answering yes to the clear question
        /// discards the saved document and closes with Cancel.
        /// </summary>
        public void Cancel()
        {
            if (this.actionDocumentFormed)
            {
                while (!MessageService.ShowWarningConfirm(CultureStrings.ActionDocumentNotClosed))
                {
                    if (MessageService.ShowWarningConfirm(CultureStrings.ClearActionDocumenQuestion))
                    {
                        this.DeleteActionDocument();
                        this.Hide(QuaneRen.MP2003.ProcessingCashDesk.Controllers.FormResult.Cancel);
                        return;
                    }
                }
                base.Presenter.ShowWait(string.Empty, delegate()
                {
                    this.RunActionDocument();
                });
                return;
            }
            this.Hide(QuaneRen.MP2003.ProcessingCashDesk.Controllers.FormResult.Cancel);
        }

        /// <summary>
        /// Nothing is shown when no basic account is set; otherwise the receipt is rebuilt under a
        /// wait screen, going to the local or global path by the account's IsLocal flag.
        /// </summary>
        public override void Show()
        {
            if (this.BasicAccount == null)
            {
                return;
            }
            base.Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate()
            {
                this.LoadReceiptData();
            });
            base.Show();
        }

        /// <summary>
        /// Only acts when a pawning balance exists, the document is not yet formed and the cashier
        /// holds the permission; otherwise the call is ignored and the flag stays as it was.
        /// </summary>
        public void SetPawningReturned()
        {
            if (!this.IsPawningExist || this.actionDocumentFormed)
            {
                return;
            }
            if (!base.Session.PermissionChecker.Check(QuaneRen.MP2003.CommonUnits.Permissions.CashDeskPermissions.GetPermission(QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.CanChargeAccountWithReturnedPawning)))
            {
                return;
            }
            this.pawningReturned = !this.pawningReturned;
            if (this.pawningReciptItem == null)
            {
                this.CreatePawningReceiptItem();
            }
            // Returned means the pawning amount is not charged, so its line is taken off the
            // receipt; not returned puts it on. The Contains checks keep the line from being added
            // twice.
            if (this.pawningReturned)
            {
                if (this.Receipt.ReceiptItems.Contains(this.pawningReciptItem))
                {
                    this.Receipt.ReceiptItems.Remove(this.pawningReciptItem);
                }
            }
            else if (!this.Receipt.ReceiptItems.Contains(this.pawningReciptItem))
            {
                this.Receipt.ReceiptItems.Add(this.pawningReciptItem);
            }
        }

        /// <summary>
        /// Prices the line from the pawning article supplied by CommonOpenLoopController at the
        /// current PawningSum.
        /// </summary>
        private void CreatePawningReceiptItem()
        {
            QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController printController = new QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController(base.Session);
            QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator printDocumentCreator = new QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
            QuaneRen.MP2003.Entities.Article pawningArticle = this.CommonOpenLoopController.PawningArticle;
            this.pawningReciptItem = printDocumentCreator.CreatePawningReceiptItem(pawningArticle, this.PawningSum);
        }

        /// <summary>
        /// Forms the document (a no-op if already formed) and then runs all its steps inside one
        /// wait screen, then closes the form with Ok.
        /// </summary>
        public void CloseAccounts()
        {
            base.Presenter.ShowWait(string.Empty, delegate()
            {
                this.FormActionDocument();
                this.RunActionDocument();
            });
            this.Hide(QuaneRen.MP2003.ProcessingCashDesk.Controllers.FormResult.Ok);
        }

        /// <summary>
        /// Marking the restored document as formed keeps FormActionDocument from rebuilding its
        /// receipts; RunActionDocument then skips every step whose flag is already set in it.
        /// </summary>
        public void RestoreActionDocument(QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.CloseDepositActionDocument actionDocument)
        {
            this.actionDocument = actionDocument;
            this.actionDocumentFormed = true;
            base.Presenter.ShowWait(string.Empty, delegate()
            {
                this.RunActionDocument();
            });
        }

        internal QuaneRen.MP2003.Entities.Account BasicAccount
        {
            get
            {
                return this.actionDocument.BasicAccount;
            }
            set
            {
                this.actionDocument.BasicAccount = value;
            }
        }

        internal QuaneRen.MP2003.Entities.Account BonusAccount
        {
            get
            {
                return this.actionDocument.BonusAccount;
            }
            set
            {
                this.actionDocument.BonusAccount = value;
            }
        }

        internal QuaneRen.MP2003.Entities.Account PawningAccount
        {
            get
            {
                return this.actionDocument.PawningAccount;
            }
            set
            {
                this.actionDocument.PawningAccount = value;
            }
        }

        /// <summary>
        /// Resets every per-client value, including the pawning choice and the formed flag, by
        /// replacing the action document rather than clearing its members.
        /// </summary>
        internal void Clear()
        {
            this.actionDocument = new QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument.CloseDepositActionDocument();
            this.clientDebit = new QuaneRen.Globals.Units.Money(0);
            this.pawningReciptItem = null;
            this.pawningReturned = true;
            this.actionDocumentFormed = false;
        }

        /// <summary>
        /// Clears first so no receipt or flag from a previous client carries over, then loads the
        /// local-style receipt for these accounts and returns it.
        /// </summary>
        internal QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint LoadClientSales(QuaneRen.MP2003.Entities.Account basicAccount, QuaneRen.MP2003.Entities.Account bonusAccount, QuaneRen.MP2003.Entities.Account pawningAccount)
        {
            this.Clear();
            this.BasicAccount = basicAccount;
            this.BonusAccount = bonusAccount;
            this.PawningAccount = pawningAccount;
            // A missing OpenLoopReport parameter counts as 0, which means no time window.
            int num = this.Profile.Parameters.GetIntParameter(QuaneRen.MP2003.Globals.CashDesk.CashPvg.OpenLoopReport) ?? 0;
            // Worked example: a non-local account with the parameter at 24 limits the sums and
            // documents to the last 24 hours before now; a local account, or a value of 0 or less,
            // uses the whole history.
            if (!this.BasicAccount.IsLocal && num > 0)
            {
                System.DateTime now = System.DateTime.Now;
                System.DateTime value = now.AddHours(-num);
                this.LoadReceiptDataForLocalAccount(new System.DateTime?(value), new System.DateTime?(now));
            }
            else
            {
                this.LoadReceiptDataForLocalAccount();
            }
            return this.Receipt;
        }

        /// <summary>
        /// Local accounts get an itemised receipt from the account's documents; global ones get a
        /// single charge line for the account sum.
        /// </summary>
        private void LoadReceiptData()
        {
            if (this.BasicAccount.IsLocal)
            {
                this.LoadReceiptDataForLocalAccount();
                return;
            }
            this.LoadReceiptDataForGlobalAccount();
        }

        private void Hide(FormResult formResult)
        {
            base.FormResult = formResult;
            base.Hide();
        }

        /// <summary>
        /// Created on first use and then reused for the life of the controller.
        /// </summary>
        private QuaneRen.MP2003.ProcessingCenter.Service.IAccountService AccountService
        {
            get
            {
                if (this.accountService == null)
                {
                    // The timeout defaults to 5 when the CashOpenLoopExtTimeOut parameter is
                    // missing.
                    int extTimeout = (this.Profile.Parameters.GetIntParameter(QuaneRen.MP2003.Globals.CashDesk.CashPvg.CashOpenLoopExtTimeOut) != null) ? this.Profile.Parameters.GetIntParameter(QuaneRen.MP2003.Globals.CashDesk.CashPvg.CashOpenLoopExtTimeOut).Value : 5;
                    this.accountService = QuaneRen.MP2003.ProcessingCenter.Service.AccountFactory.CreateRemoteService(this.Profile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashSPvg.ProcServerUrl], extTimeout);
                }
                return this.accountService;
            }
        }

        /// <summary>
        /// A null account, such as an absent pawning account, is skipped; a zero or negative
        /// balance skips the write-off document but can still close the account.
        /// </summary>
        private void CloseDepositAccount(QuaneRen.MP2003.Entities.Account account)
        {
            if (account == null)
            {
                return;
            }
            if (account.AccountSum.DecimalAmount > 0m)
            {
                // The write-off document gets a new Guid each call and carries the account's full
                // decimal balance, tagged with this desk's sales-area and system IDs.
                QuaneRen.MP2003.ProcessingCenter.AccountManagement.SubDocument entity = new QuaneRen.MP2003.ProcessingCenter.AccountManagement.SubDocument(QuaneRen.MP2003.ProcessingCenter.AccountManagement.AccountDocSource.ActionDocument, System.Guid.NewGuid(), account.AccountID, account.AccountSum.DecimalAmount);
                entity.SAreaID = new int?(this.Profile.SareaId);
                entity.SystemID = new int?(this.Profile.CashDeskId);
                this.AccountService.ProcessDocument(entity, false);
            }
            // Whether to close is decided by the basic account's IsLocal flag for every account
            // passed in, including the bonus and pawning ones.
            if (this.BasicAccount.IsLocal)
            {
                this.AccountService.CloseAccount(account.AccountID, true);
            }
            account = null;
        }

        private void PrintReceipt()
        {
            if (this.Receipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0) && this.BasicAccount.IsLocal)
            {
                this.Receipt.Payments.Clear();
                this.Receipt.Payments.Add(new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, this.Receipt.ReceiptSum));
                base.DeviceManager.PrintManager.PrintDocument(this.Receipt);
            }
            if (this.RefundChargeReceipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0))
            {
                this.RefundChargeReceipt.Payments.Clear();
                this.RefundChargeReceipt.Payments.Add(new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, this.RefundChargeReceipt.ReceiptSum));
                if (this.Profile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashPvg.PrintOutcomeWhenCloseAccount] || !this.BasicAccount.IsLocal)
                {
                    base.DeviceManager.PrintManager.PrintDocument(this.RefundChargeReceipt);
                }
            }
        }

        /// <summary>
        /// Worked example: ChangeSum 30 and CashInSum 20 give a refund receipt of 50; it is typed
        /// as a refund document and marked fiscal.
        /// </summary>
        private void CreateRefundChargeReceipt()
        {
            QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController printController = new QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController(base.Session);
            QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator printDocumentCreator = new QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
            this.RefundChargeReceipt = printDocumentCreator.CreateRefundChargeAccountDocument(this.ChangeSum + this.CashInSum);
            this.RefundChargeReceipt.Type = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PrintDocType.RefundDoc;
            this.RefundChargeReceipt.IsFiscal = true;
        }

        /// <summary>
        /// The client is owed the whole basic balance, and the receipt is one non-fiscal charge
        /// document for that same amount.
        /// </summary>
        private void LoadReceiptDataForGlobalAccount()
        {
            this.clientDebit = this.BasicAccount.AccountSum;
            QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController printController = new QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController(base.Session);
            QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator printDocumentCreator = new QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
            this.Receipt = printDocumentCreator.CreateChargeAccountDocument(this.BasicAccount.AccountSum);
            this.Receipt.Type = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PrintDocType.ChargeAccountDoc;
            this.Receipt.IsFiscal = false;
        }

        private void LoadReceiptDataForLocalAccount()
        {
            this.LoadReceiptDataForLocalAccount(null, null);
        }

        /// <summary>
        /// Both dates must be set to use the windowed queries; if either is null the whole history
        /// is read.
        /// </summary>
        private void LoadReceiptDataForLocalAccount(System.DateTime? dateFrom, System.DateTime? dateTo)
        {
            QuaneRen.Globals.Units.Money basicDebit, basicCredit, bonusDebit, bonusCredit, bonusRefundCharge, bonusChargeRefund, refundChargeRefund, chargeRefundRefund;
            System.Guid[] array2, array;
            if (dateFrom == null || dateTo == null)
            {
                // The calls passing 4 give the refund and charge-refund figures that the net sums
                // below subtract; the others give plain debit and credit.
                this.AccountService.GetAccountSum(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID, out basicDebit, out basicCredit);
                this.AccountService.GetAccountSum(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID, out bonusDebit, out bonusCredit);
                this.AccountService.GetAccountSum(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID, 4, out bonusRefundCharge, out bonusChargeRefund);
                this.AccountService.GetAccountSum(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID, 4, out refundChargeRefund, out chargeRefundRefund);
                array2 = this.AccountService.GetAccountDocID(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID);
                array = this.AccountService.GetAccountDocID(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID);
            }
            else
            {
                this.AccountService.GetAccountSum(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID, dateFrom.Value, dateTo.Value, out basicDebit, out basicCredit);
                this.AccountService.GetAccountSum(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID, dateFrom.Value, dateTo.Value, out bonusDebit, out bonusCredit);
                this.AccountService.GetAccountSum(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID, 4, dateFrom.Value, dateTo.Value, out bonusRefundCharge, out bonusChargeRefund);
                this.AccountService.GetAccountSum(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID, 4, dateFrom.Value, dateTo.Value, out refundChargeRefund, out chargeRefundRefund);
                array2 = this.AccountService.GetAccountDocID(this.BasicAccount.ClientID, this.BasicAccount.AccountTypeID, this.BasicAccount.CurrencyID, dateFrom.Value, dateTo.Value);
                array = this.AccountService.GetAccountDocID(this.BonusAccount.ClientID, this.BonusAccount.AccountTypeID, this.BonusAccount.CurrencyID, dateFrom.Value, dateTo.Value);
            }
            // Basic document IDs come first, then bonus IDs not already listed, so a shared
            // document is asked for only once.
            System.Collections.Generic.List<System.Guid> list = new System.Collections.Generic.List<System.Guid>(array2);
            foreach (System.Guid docID in array)
            {
                if (!list.Contains(docID))
                {
                    list.Add(docID);
                }
            }
            // Worked example: basic credit 500, basic debit 300 and refund figure 50 give 500 -
            // (300 - 50) = 250; the bonus sum is worked out the same way and sum2 is their total.
            QuaneRen.Globals.Units.Money sum = basicCredit - (basicDebit - refundChargeRefund);
            QuaneRen.Globals.Units.Money bonusSum = bonusCredit - (bonusDebit - bonusRefundCharge);
            QuaneRen.Globals.Units.Money sum2 = sum + bonusSum;
            // Uses PawningSum, so the pawning account must be assigned before this runs, as
            // LoadClientSales does.
            this.clientDebit = refundChargeRefund + this.PawningSum;
            QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController printController = new QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController(base.Session);
            QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator printDocumentCreator = new QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
            QuaneRen.MP2003.Globals.OnlineServices.RefundServiceDataSet refundServiceDataSet;
            try
            {
                refundServiceDataSet = base.OnlineServiceManager.RefundRec.GetReceiptDataExt(list.ToArray());
            }
            catch (System.Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, this);
                if (!MessageService.ShowWarningConfirm(CultureStrings.NotLoadDataFromServerQuestion))
                {
                    throw new QuaneRen.MP2003.CommonUnits.ControllerManagement.MPControllerException(CultureStrings.NoSaleDataForDocPrint, ex);
                }
                if (!base.Session.PermissionChecker.Check(QuaneRen.MP2003.CommonUnits.Permissions.CashDeskPermissions.GetPermission(QuaneRen.MP2003.Globals.CashDesk.CashierPermissions.CanCreateReceiptWithoutSalesDetailing)))
                {
                    throw new QuaneRen.MP2003.CommonUnits.ControllerManagement.MPControllerException(CultureStrings.NoSaleDataForDocPrint);
                }
                this.Receipt = printDocumentCreator.CreateReceipt(sum2);
                // This path returns early, so the fallback receipt gets no type or fiscal setting
                // here, no bonus split and no cash-in total.
                return;
            }
            this.Receipt = printDocumentCreator.CreateReceipt(refundServiceDataSet, list, sum2);
            this.Receipt.Type = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PrintDocType.ChargeAccountDoc;
            this.Receipt.IsFiscal = false;
            // The bonus is spread over the lines as discounts before cash-in is summed, so it does
            // not change the TotalCost values read below.
            this.AddBonus(this.Receipt, bonusSum);
            // Adds to the CashInSum already on the action document: each line whose PrintedPrimary
            // flag is false counts toward the cash-in.
            foreach (QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.ReceiptItem receiptItem in this.Receipt.ReceiptItems)
            {
                if (!receiptItem.PrintedPrimary)
                {
                    this.CashInSum += receiptItem.TotalCost;
                }
            }
        }

        /// <summary>
        /// Does nothing when the receipt or the bonus is zero, which also keeps the division below
        /// from dividing by a zero receipt sum.
        /// </summary>
        private void AddBonus(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint receipt, QuaneRen.Globals.Units.Money bonusSum)
        {
            if (receipt.ReceiptSum == new QuaneRen.Globals.Units.Money(0) || bonusSum == new QuaneRen.Globals.Units.Money(0))
            {
                return;
            }
            QuaneRen.Globals.Units.Money bonus = bonusSum;
            // Worked example: bonus 50 over a receipt of 200 gives a share of 0.25, so lines of
            // 120 and 80 receive discounts of 30 and 20.
            QuaneRen.Globals.Units.Quantity bonusPart = bonusSum / receipt.ReceiptSum;
            foreach (QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.ReceiptItem receiptItem in receipt.ReceiptItems)
            {
                if (bonus == new QuaneRen.Globals.Units.Money(0))
                {
                    break;
                }
                QuaneRen.Globals.Units.Money money = receiptItem.TotalCost * bonusPart;
                // Cancelled lines and lines whose share is not positive are skipped, and no line
                // takes more than the bonus still left.
                if (!receiptItem.IsCancel && money > new QuaneRen.Globals.Units.Money(0))
                {
                    if (bonus < money)
                    {
                        money = bonus;
                    }
                    receiptItem.ReceiptDiscountSum += money;
                    bonus -= money;
                }
            }
            // A second pass puts any remainder, such as a rounding cent from the proportional
            // pass, onto the first eligible lines, up to each line's full TotalCost.
            foreach (QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.ReceiptItem receiptItem2 in receipt.ReceiptItems)
            {
                if (bonus == new QuaneRen.Globals.Units.Money(0))
                {
                    break;
                }
                QuaneRen.Globals.Units.Money money2 = receiptItem2.TotalCost;
                if (!receiptItem2.IsCancel && money2 > new QuaneRen.Globals.Units.Money(0))
                {
                    if (bonus < money2)
                    {
                        money2 = bonus;
                    }
                    receiptItem2.ReceiptDiscountSum += money2;
                    bonus -= money2;
                }
            }
        }

        /// <summary>
        /// Zero when there is no pawning account, so IsPawningExist is false and the pawning line
        /// cannot be toggled.
        /// </summary>
        private QuaneRen.Globals.Units.Money PawningSum
        {
            get
            {
                if (this.PawningAccount != null)
                {
                    return this.PawningAccount.AccountSum;
                }
                return new QuaneRen.Globals.Units.Money(0);
            }
        }

        /// <summary>
        /// Kept on the action document so a restored run still knows how much cash-in to register.
        /// </summary>
        private QuaneRen.Globals.Units.Money CashInSum
        {
            get
            {
                return this.actionDocument.CashInSum;
            }
            set
            {
                this.actionDocument.CashInSum = value;
            }
        }

        /// <summary>
        /// Created on first use; only needed to look up the pawning article.
        /// </summary>
        private CommonOpenLoopController CommonOpenLoopController
        {
            get
            {
                if (this.commonOpenLoopController == null)
                {
                    this.commonOpenLoopController = new CommonOpenLoopController(base.Session);
                }
                return this.commonOpenLoopController;
            }
        }

        private QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint Receipt
        {
            get
            {
                return this.actionDocument.Receipt;
            }
            set
            {
                this.actionDocument.Receipt = value;
            }
        }

        private QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint RefundChargeReceipt
        {
            get
            {
                return this.actionDocument.RefundChargeReceipt;
            }
            set
            {
                this.actionDocument.RefundChargeReceipt = value;
            }
        }

        /// <summary>
        /// Stays null unless the pawning line was on the receipt when the document was formed;
        /// RunActionDocument saves it only when set.
        /// </summary>
        private QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint PawningReceipt
        {
            get
            {
                return this.actionDocument.PawningReceipt;
            }
            set
            {
                this.actionDocument.PawningReceipt = value;
            }
        }

        /// <summary>
        /// Called after every completed step in RunActionDocument so the stored document always
        /// shows which steps are done.
        /// </summary>
        private void SaveActionDocument()
        {
            QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.CloseDepositActionDocument.Save(this.actionDocument);
        }

        /// <summary>
        /// Also clears the formed flag, so Cancel and SetPawningReturned treat the controller as
        /// having no pending document.
        /// </summary>
        private void DeleteActionDocument()
        {
            QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement.ActionDocumentService.UniqueInstance.CloseDepositActionDocument.Delete();
            this.actionDocumentFormed = false;
        }

        /// <summary>
        /// Everything is built before any account is closed. If CheckCashBoxSum throws, the formed
        /// flag stays false and the whole document is built again on the next try.
        /// </summary>
        private void FormActionDocument()
        {
            if (this.actionDocumentFormed)
            {
                return;
            }
            base.Presenter.SetWaitText(CultureStrings.FromActionDocument);
            this.CreateRefundChargeReceipt();
            // Payments are a single cash entry equal to the receipt sum, set only for a local
            // account's non-zero receipt, which is the same case in which RunActionDocument prints
            // it.
            if (this.Receipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0) && this.BasicAccount.IsLocal)
            {
                this.Receipt.Payments.Clear();
                this.Receipt.Payments.Add(new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, this.Receipt.ReceiptSum));
            }
            if (this.RefundChargeReceipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0))
            {
                this.RefundChargeReceipt.Payments.Clear();
                this.RefundChargeReceipt.Payments.Add(new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, this.RefundChargeReceipt.ReceiptSum));
            }
            // The item is in the receipt only when the pawning was marked not returned, and then
            // it gets a non-fiscal receipt of its own, paid in cash.
            if (this.pawningReciptItem != null && this.Receipt.ReceiptItems.Contains(this.pawningReciptItem))
            {
                QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController printController = new QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement.PrintController(base.Session);
                QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator printDocumentCreator = new QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint.PrintDocumentCreator(base.Session.PermissionChecker, printController, printController, this.Profile);
                this.PawningReceipt = printDocumentCreator.CreateReceipt(this.pawningReciptItem);
                this.PawningReceipt.Type = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PrintDocType.ChargeAccountDoc;
                this.PawningReceipt.IsFiscal = false;
                this.PawningReceipt.Payments.Clear();
                this.PawningReceipt.Payments.Add(new QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentInfo(QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType.Cash, this.PawningReceipt.ReceiptSum));
            }
            this.CheckCashBoxSum();
            this.actionDocumentFormed = true;
        }

        /// <summary>
        /// Checks the cash box before anything is closed, but only when the refund receipt will
        /// really be printed and is not already printed.
        /// </summary>
        private void CheckCashBoxSum()
        {
            if (this.actionDocument.RefundChargeReceiptPrinted || this.RefundChargeReceipt.ReceiptSum == new QuaneRen.Globals.Units.Money(0))
            {
                return;
            }
            // Mirrors the print condition in RunActionDocument: a local account with
            // PrintOutcomeWhenCloseAccount off prints no refund receipt, so no cash leaves the
            // box.
            if (!this.Profile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashPvg.PrintOutcomeWhenCloseAccount] && this.BasicAccount.IsLocal)
            {
                return;
            }
            // Applies only to fiscal printers that track cash box contents; the cash must cover
            // the refund sum.
            if (base.DeviceManager.PrintManager.GetPrinterFeatures(QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.PrintManager.PrinterType.Fiscal).CashBoxControl && base.DeviceManager.PrintManager.CashSum < this.RefundChargeReceipt.ReceiptSum)
            {
                throw new QuaneRen.MP2003.CommonUnits.ControllerManagement.MPControllerException(CultureStrings.NotEnoughMoneyInCashBoxForCloseAccount);
            }
        }

        /// <summary>
        /// Runs each step in a fixed order and sets that step's flag and saves the document right
        /// after it. A run that stops partway can be restored and go on from the first unfinished
        /// step.
        /// </summary>
        private void RunActionDocument()
        {
            // The event data is taken before any step runs and holds the account objects for all
            // three accounts.
            System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
            hashtable.Add(QuaneRen.MP2003.Globals.CashDesk.CashDeskEventInfo.BasicAccount, this.BasicAccount);
            hashtable.Add(QuaneRen.MP2003.Globals.CashDesk.CashDeskEventInfo.BonusAccount, this.BonusAccount);
            hashtable.Add(QuaneRen.MP2003.Globals.CashDesk.CashDeskEventInfo.PawningAccount, this.PawningAccount);
            base.Presenter.SetWaitText(CultureStrings.AccountClosing);
            // Pawning is closed first, then bonus, then the basic account, each only once across
            // restarts.
            if (!this.actionDocument.PawningAccountClosed)
            {
                this.CloseDepositAccount(this.PawningAccount);
                this.actionDocument.PawningAccountClosed = true;
                this.SaveActionDocument();
            }
            if (!this.actionDocument.BonusAccountClosed)
            {
                this.CloseDepositAccount(this.BonusAccount);
                this.actionDocument.BonusAccountClosed = true;
                this.SaveActionDocument();
            }
            if (!this.actionDocument.BasicAccountClosed)
            {
                this.CloseDepositAccount(this.BasicAccount);
                this.actionDocument.BasicAccountClosed = true;
                this.SaveActionDocument();
            }
            base.Presenter.SetWaitText(CultureStrings.ReceiptClosing);
            // The charge receipt is printed only for a local account with a non-zero sum, the case
            // in which FormActionDocument set its cash payment.
            if (!this.actionDocument.ReceiptPrinted && this.Receipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0) && this.BasicAccount.IsLocal)
            {
                base.DeviceManager.PrintManager.PrintDocument(this.Receipt);
                this.actionDocument.ReceiptPrinted = true;
                this.SaveActionDocument();
            }
            if (!this.actionDocument.RefundChargeReceiptPrinted && this.RefundChargeReceipt.ReceiptSum != new QuaneRen.Globals.Units.Money(0))
            {
                // A non-local account always prints the refund; a local one prints it only when
                // PrintOutcomeWhenCloseAccount is set.
                if (this.Profile.Parameters[QuaneRen.MP2003.Globals.CashDesk.CashPvg.PrintOutcomeWhenCloseAccount] || !this.BasicAccount.IsLocal)
                {
                    base.DeviceManager.PrintManager.PrintDocument(this.RefundChargeReceipt);
                    this.actionDocument.RefundChargeReceiptPrinted = true;
                    this.SaveActionDocument();
                }
            }
            // Registers the cash-in total gathered from unprinted receipt lines while loading.
            if (!this.actionDocument.CashInPrinted && this.CashInSum > new QuaneRen.Globals.Units.Money(0))
            {
                base.DeviceManager.PrintManager.CashIn(this.CashInSum);
                this.actionDocument.CashInPrinted = true;
                this.SaveActionDocument();
            }
            // The refund receipt is saved through the sales gateway even when it was not printed.
            if (this.RefundChargeReceipt != null && !this.actionDocument.RefundChargeReceiptSaved)
            {
                base.GetGateway<QuaneRen.MP2003.ProcessingCashDesk.Gateways.ISalesGateway>().Save(this.RefundChargeReceipt);
                this.actionDocument.RefundChargeReceiptSaved = true;
                this.SaveActionDocument();
            }
            if (this.PawningReceipt != null && !this.actionDocument.PawningReceiptSaved)
            {
                base.GetGateway<QuaneRen.MP2003.ProcessingCashDesk.Gateways.ISalesGateway>().Save(this.PawningReceipt);
                this.actionDocument.PawningReceiptSaved = true;
                this.SaveActionDocument();
            }
            // Once every step is done the stored document is deleted before the account-closed
            // event is raised.
            this.DeleteActionDocument();
            QuaneRen.MP2003.CashDesk.CashDeskSys.EventCenter.SendEvent(QuaneRen.MP2003.Globals.CashDesk.CashDeskEvents.CashDesk_AccountClosed, hashtable);
        }
    }
}
