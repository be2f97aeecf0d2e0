/*
 * Drives the cash-desk screen for one client's closed-loop accounts. A client is picked either by
 * card code or through a client-search form, and picking one loads that client's basic, bonus and
 * pawning accounts in the profile's base currency from a remote account service. From there the
 * cashier can open child forms to open, charge or close accounts, view invoices, refund a position
 * or use additional services. Assigning CurrentClient is the hub: it clears the cached screen
 * invoice, publishes the client to shared data, sends an event, clears the card when null, reloads
 * accounts and raises ClientChange. Most public actions send an "entering" event, check a cashier
 * permission, and on denial send the matching "exiting" event with an error before returning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.Globals.Devices.Indicators;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.ControllerManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.ReceiptManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;
using QuaneRen.MP2003.ProcessingCashDesk.Services.ActionDocumentServiceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.WorkDayManagement;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;
using QuaneRen.Devices.Printers;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.ClosedLoop
{
	using Client = QuaneRen.MP2003.Entities.Client;
	using DeviceManager = QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.DeviceManager;
	using PrintManager = QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement.PrintManager;
	using PaymentType = QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.PaymentType;

	/// <summary>
	/// The code after each Presenter.ShowWait call reads values that the delegate assigned. It
	/// therefore relies on the delegate having run by the time ShowWait returns.
	/// </summary>
	public class ClosedLoopController : GuiController<IClosedLoopPresenter>
	{
		/// <summary>
		/// Backing field for CurrentClient. It is assigned only through that property's setter, so
		/// the setter's side effects are not skipped.
		/// </summary>
		private Client currentClient;
		private DCard currentCard;
		/// <summary>
		/// The three account fields are filled only by LoadCurrentClientAccounts. Each is null when
		/// the client has no account of the configured type in the base currency.
		/// </summary>
		private Account basicAccount;
		private Account bonusAccount;
		private Account pawningAccount;

		/// <summary>
		/// Child controllers are created on first use by the matching private properties. Each one
		/// is subscribed to its hide handler exactly once, at creation.
		/// </summary>
		private FindClientController findClientController;
		private OpenCreditLoopController openCreditLoopController;
		private OpenDepositLoopController openDepositLoopController;
		private ChargeLoopController chargeLoopController;
		private CloseCreditAccountController closeCreditAccountController;
		private CloseDepositAccountController closeDepositAccountController;
		private InvoicesController invoicesController;
		private AdditionalServicesController additionalServicesController;

		/// <summary>
		/// Remote account service, created on first use by the AccountService property and then
		/// reused.
		/// </summary>
		private IAccountService accountService;
		
		/// <summary>
		/// Backing delegates for the custom ChildFormClosed and ClientChange events.
		/// </summary>
		private EventHandler<FormResultEventArgs> childFormResultEvent;
		private EventHandler<FindClientEventArgs> clientChangeEvent;

        /// <summary>
        /// Last document built by PrintInvoiceToScreen. It is set to null whenever the client
        /// changes or LoadClient runs, and IsInvoiceToScreenAccessible reports whether it is set.
        /// </summary>
        private DocumentForPrint invoiceToScreen;

		public ClosedLoopController(ISession session)
			: base(session)
		{ }
		
		#region Events

		/// <summary>
		/// The delegate is copied to a local first, so an unsubscribe between the null test and the
		/// call cannot leave a null delegate to invoke.
		/// </summary>
		protected virtual void OnChildFormClosed(FormResultEventArgs args)
		{
			EventHandler<FormResultEventArgs> handler = childFormResultEvent;
			if (handler != null)
				handler(this, args);
		}

		protected virtual void OnClientChange(FindClientEventArgs args)
		{
			EventHandler<FindClientEventArgs> handler = clientChangeEvent;
			if (handler != null)
				handler(this, args);
		}

		/// <summary>
		/// Explicit add/remove accessors route subscriptions into the private delegate fields that
		/// OnChildFormClosed and OnClientChange raise.
		/// </summary>
		public event EventHandler<FormResultEventArgs> ChildFormClosed
		{
			add { childFormResultEvent += value; }
			remove { childFormResultEvent -= value; }
		}

		public event EventHandler<FindClientEventArgs> ClientChange
		{
			add { clientChangeEvent += value; }
			remove { clientChangeEvent -= value; }
		}

		#endregion

		#region BaseController Methods

		/// <summary>
		/// Showing runs in a fixed order: entry event, permission check, settings validation, state
		/// reset, making sure a work session is open, base-currency warning, and only then the base
		/// Show.
		/// </summary>
		public override void Show()
		{
			Hashtable eventInfo = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.ControllerShowCShowLoop, eventInfo);

            // On denial a failure event carrying the error is sent, and the screen is not shown.
            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OpenCloseLoop)))
            {
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ControllerShowFCShowLoop, eventInfo);
                return;
            }

			// IsSystemTypesCorrect shows its own warning, so this line only stops the show.
			if (IsSystemTypesCorrect() == false)// проверка системных настроек
                return;
			
			try
			{
				// ResetState clears the client. Through the CurrentClient setter that also clears
				// the card, the accounts and the screen invoice, so each showing starts with
				// nobody selected.
				ResetState();
				// если смена не открыта, то открыть смену
				if (WorkDayManager.GetUniqueInstance().IsSessionOpen == false)
				{
					// If the cashier declines to open the session, the screen is not shown.
					if (!MessageService.ShowQuestion(CultureStrings.SessNotOpenQuestion))
						return;
					new WorkDayController(Session).BeginSession();
				}
				// Without a base currency no accounts are loaded and most Is...Accessible checks
				// return false. The screen still opens, only with a warning.
				if (!BaseCurrencyID.HasValue)
				{
					MessageService.ShowWarning(CultureStrings.LimitedMode + CultureStrings.BaseCurrency + ".",
					                           CultureStrings.WarningCaption);
				}
				base.Show();
			}
			catch (Exception err)
			{
				// Exceptions from the reset, the session opening or the base Show are displayed
				// and logged here, not rethrown.
				MessageService.ShowAndLogException(err);
			}
		}

		/// <summary>
		/// Removes the "Client" and "DCard" shared-data entries that the CurrentClient and
		/// CurrentCard setters write, so other parts do not see a stale selection.
		/// </summary>
		public override void Hide()
		{
			DeviceManager.GetUniqueInstance().IndicatorManager.Clear();
			DeviceManager.GetUniqueInstance().IndicatorManager.ShowMessage(CultureStrings.CashDeskNotWork, Alignment.Left);
            EventCenter.SendEvent(CashDeskEvents.ControllerHideOL);
			ApplicationConroller.SharedData.Delete("Client");
			ApplicationConroller.SharedData.Delete("DCard");
			base.Hide();
		}

		#endregion

		#region Properties
        
		/// <summary>
		/// The setter runs its whole sequence on every assignment, even when the same client is
		/// assigned again.
		/// </summary>
		public Client CurrentClient
		{
			get { return currentClient; }
			private set
			{
				// The screen invoice survives only when the same non-null client is assigned
				// again. Assigning null always drops it.
				if (currentClient != value || value == null)
					invoiceToScreen = null;
				currentClient = value;

				// Shared data is updated on every assignment, null included.
				ApplicationConroller.SharedData.AddOrUpdate("Client", currentClient);

				Hashtable eventInfo = new Hashtable();
			    eventInfo.Add(CashDeskEventInfo.ClientInfo, currentClient);

                EventCenter.SendEvent(CashDeskEvents.PropertyClosedLoopController, eventInfo);
				// Clearing the client also clears the card, so a card never stays selected without
				// a client.
				if (currentClient == null)
					CurrentCard = null;
				// This goes to the server each time. If loading fails, it sets CurrentClient to
				// null by re-entering this setter, so the ClientChange raised afterwards here
				// reports null.
				LoadCurrentClientAccounts();
				OnClientChange(new FindClientEventArgs(currentClient));
			}
		}

		/// <summary>
		/// Private setters: only LoadCurrentClientAccounts assigns the three accounts.
		/// </summary>
		public Account BasicAccount
		{
			get { return basicAccount; }
			private set { basicAccount = value; }
		}

		public Account BonusAccount
		{
			get { return bonusAccount; }
			private set { bonusAccount = value; }
		}

		public Account PawningAccount
		{
			get { return pawningAccount; }
			private set { pawningAccount = value; }
		}

        /// <summary>
        /// Boolean profile flag. When set, IsSystemTypesCorrect also requires the pawning type to
        /// match the basic type and a pawning article to be configured.
        /// </summary>
        public bool IsGettingPawningAccessible
        {
            get { return Profile.Parameters[CashPvg.UsePawningMoneyGetting]; }
        }
        #endregion

		#region Methods

		/// <summary>
		/// The chosen client does not come back from this call; it arrives later through
		/// FindClientController_ControllerHide when the search form hides.
		/// </summary>
		public void ShowClientList()
		{
			Hashtable eventInfo = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerShowClientFind, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(
				CashierPermissions.Client_FindClient)))
			{
				eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowClientFind, eventInfo);

				return;
			}

			FindClientController.Show();
		}

		/// <summary>
		/// Returns silently when services are not accessible, before any event is sent. The
		/// permission checked is the charging one.
		/// </summary>
		public void ShowAdditionalServices()
		{
			if (IsServicesAccessible() == false)
				return;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerShowAdditionalService, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OpenChargingLoop)))
			{
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowAdditionalService, eventInfo);

				return;
			}
			AdditionalServicesController.Show(CurrentClient, CurrentCard, BasicAccount);
		}
		
		public void ResetState()
		{
			CurrentClient = null;
		}
		
		/// <summary>
		/// Loads the invoice receipts together with the account's expected sum. The second Show
		/// argument becomes false when the receipt total does not match that sum on a local basic
		/// account.
		/// </summary>
		public void ShowInvoices()
		{

            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerControllerShowInvoicesLoop, eventInfo);

            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.GetReceiptPrint)))
            {
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerControllerShowInvoicesLoop, eventInfo);
                return;
            }

            RefundReceiptCaption[] receipts = null;
			var tmpMoney = new Money(0);
            // Receipts are built with createReceipts set to true, so every caption has its Receipt
            // filled, which the summing loop below reads.
            Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate
				{
					receipts = CreateInvoice(true);
					tmpMoney = GetReceiptSum();
				});
			if (receipts.Length == 0)
			{
				MessageService.ShowError(CultureStrings.InvoiceReceiptNotFound);
				return;
			}
			var tmpMoney2 = new Money(0);
			foreach (var r in receipts)
				tmpMoney2 += r.Receipt.OriginalReceiptSum;
			// Example: GetReceiptSum gives 1000 and the receipts' original sums add up to 800 on a
			// local account. doUseRefunds is then true, a warning is shown, and Show receives
			// false. Equal sums, or a non-local account, pass true.
			var doUseRefunds = (tmpMoney != tmpMoney2) && BasicAccount.IsLocal;
			if (doUseRefunds)
				MessageService.ShowWarning(CultureStrings.NotReceiveAllSalesForInvoice);
			InvoicesController.Show(receipts, !doUseRefunds);
		}

		/// <summary>
		/// Returns silently when charging is not accessible.
		/// </summary>
		public void ShowChargeLoopForm()
		{
			if (IsChargeAccountAccessible() == false)
				return;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
			eventInfo.Add(CashDeskEventInfo.BasicAccount, BasicAccount);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerShowChargingLoop, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OpenChargingLoop)))
			{
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowChargingLoop, eventInfo);

				return;
			}

			// Both accounts are refreshed from the server first, so the child form sees current
			// balances. A missing bonus account is passed as null.
			ChargeLoopController.Show(
				RefreshAccountData(BasicAccount),
				RefreshAccountData(BonusAccount),
				CurrentClient);
		}

		/// <summary>
		/// Which form opens depends on the main account type read from the profile, not on the
		/// client.
		/// </summary>
		public void ShowOpenLoopForm()
		{
			if (IsOpenAccountsAccessible() == false)
				return;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerShowLoopOpen, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OpenCloseLoop)))
			{
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowLoopOpen, eventInfo);

				return;
			}

			// This exception is not caught here; it propagates to the caller.
			if (!Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).HasValue)
				throw new MPControllerException(CultureStrings.MainAccountTypeNotSpecify);

			int basicAccountTypeID = Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).Value;

			AccountType accountType = Session.GetGateway<IAccountTypeGateway>().LoadByID(basicAccountTypeID);
			// The two flags are tested independently: a type flagged as both opens both forms one
			// after the other, and a type flagged as neither opens nothing.
			if (accountType.IsTypeCredit)
			{
				OpenCreditLoopController.Show(CurrentClient);
			}
			if (accountType.IsTypeDeposit)
			{
				OpenDepositLoopController.Show(CurrentClient);
			}
		}

		/// <summary>
		/// Needs an extra permission when the basic account is older than the configured limit. The
		/// close form is then chosen by the basic account's target type.
		/// </summary>
		public void ShowCloseLoopForm()
		{
			if (IsCloseAccountsAccessible() == false)
				return;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
			eventInfo.Add(CashDeskEventInfo.BasicAccount, BasicAccount);
			eventInfo.Add(CashDeskEventInfo.BonusAccount, BonusAccount);
			eventInfo.Add(CashDeskEventInfo.PawningAccount, PawningAccount);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerShowCloseLoop, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.OpenCloseLoop)))
			{
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowCloseLoop, eventInfo);

				return;
			}

			// A local account open longer than the limit can only be closed by a cashier holding
			// CloseNotActualAccount.
			if (IsNotActualBasicAccount() && !Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.CloseNotActualAccount)))
			{
                eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowCloseLoop, eventInfo);

				return;
			}

			if (BasicAccount.AccountTypeValue == AccountTargetType.Credit)
			{
				// The cached child controller serves every client, so it is cleared before the
				// freshly refreshed accounts are assigned and the form is shown.
				CloseCreditAccountController.Clear();
				CloseCreditAccountController.BasicAccount = RefreshAccountData(BasicAccount);
				CloseCreditAccountController.BonusAccount = RefreshAccountData(BonusAccount);
				CloseCreditAccountController.PawningAccount = RefreshAccountData(PawningAccount);
				CloseCreditAccountController.Show();
			}

			if (BasicAccount.AccountTypeValue == AccountTargetType.Deposit)
			{
				CloseDepositAccountController.Clear();
				CloseDepositAccountController.BasicAccount = RefreshAccountData(BasicAccount);
				CloseDepositAccountController.BonusAccount = RefreshAccountData(BonusAccount);
				CloseDepositAccountController.PawningAccount = RefreshAccountData(PawningAccount);
				CloseDepositAccountController.Show();
			}
		}

		/// <summary>
		/// Returns null when no client is selected or permission is denied. Otherwise it builds the
		/// client order, keeps it in invoiceToScreen and sends it with the print event.
		/// </summary>
		public DocumentForPrint PrintInvoiceToScreen()
		{
			if (CurrentClient == null)
				return null;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerPrintInvoiceToScreen, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.ClientInvoicePrint)))
			{
				eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerPrintInvoiceToScreen, eventInfo);

				return null;
			}

            // Cleared before building, so a failed build leaves IsInvoiceToScreenAccessible false.
            invoiceToScreen = null;
            Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate
                {
                    try
                    {
                        invoiceToScreen = CreateClientOrder();
                    }
                    catch (Exception err)
                    {
                        Log.Write(err, this);
                        eventInfo.Add(CashDeskEventInfo.Error, err.Message);
                        EventCenter.SendEvent(CashDeskEvents.ExitingControllerPrintInvoiceToScreen, eventInfo);

                        // The failure is logged and reported as an exiting event, then rethrown as
                        // MPControllerException with the original message appended.
                        throw new MPControllerException(CultureStrings.NotLoadDataFromServer + Environment.NewLine + err.Message, err);
                    }
                });

            eventInfo.Add(CashDeskEventInfo.PrintClientOrderForPrint, invoiceToScreen);
            EventCenter.SendEvent(CashDeskEvents.PrintInvoiceToScreen, eventInfo);
            return invoiceToScreen;
		}

		/// <summary>
		/// Builds the same client order as the screen variant, but marks it non-fiscal and prints
		/// it on the print manager.
		/// </summary>
		public void PrintInvoice()
		{
			if (CurrentClient == null)
				return;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerPrintInvoice, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.FullInvoicePrint)))
			{
				eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerPrintInvoice, eventInfo);

				return;
			}
			
			Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate
			 	{
			 		DocumentForPrint order;

			 		try
			 		{
			 			order = CreateClientOrder();
			 		}
			 		catch (Exception err)
			 		{
			 			Log.Write(err, this);
				 		eventInfo.Add(CashDeskEventInfo.Error, err.Message);
                        EventCenter.SendEvent(CashDeskEvents.ExitingControllerPrintInvoice, eventInfo);

						throw new MPControllerException(CultureStrings.NotLoadDataFromServer + Environment.NewLine + err.Message, err);
			 		}
			 		order.IsFiscal = false;
					// The payments are replaced by a single cash payment for the whole receipt
					// sum. For example, a ReceiptSum of 250 gives exactly one Cash payment of 250.
					order.Payments.Clear();
					order.Payments.Add(new PaymentInfo(PaymentType.Cash, order.ReceiptSum));
			 		Presenter.SetWaitText(CultureStrings.ReceiptClosing);
					DeviceManager.PrintManager.PrintDocument(order);

					eventInfo.Add(CashDeskEventInfo.PrintClientOrderForPrint, order);
                    EventCenter.SendEvent(CashDeskEvents.PrintInvoice, eventInfo);
			 	});
		}
		
		/// <summary>
		/// Finds the receipts containing the item's article and opens the invoices form with refund
		/// receipts built only for those receipts.
		/// </summary>
		public void RefundPosition(DocumentForPrint doc, ReceiptItem item)
		{
			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.ClientInfo, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerReturnItem, eventInfo);
			
			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.RefundItem)))
			{
				eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerReturnItem, eventInfo);

				return;
			}

			bool transferToRec = false;

			var recs = new List<RefundReceiptCaption>();
			Presenter.ShowWait(CultureStrings.LoadingReceiptData, delegate
				{
					OfflineReceiptDataSet ofDS;
					// Captions are loaded without receipts, so the Receipt == null test below
					// marks which ones have not been matched yet.
					RefundReceiptCaption[] receipts = CreateInvoice(false, out ofDS);
					Presenter.SetWaitText(CultureStrings.CreatingInvoice);
					var irc = new InvoiceReceiptController(Session);
					foreach (OfflineReceiptDataSet.SALESRow s in ofDS.SALES)
						// Можно возвращать строки дотации (TAG attribute == 0).
						if (s.SALESTAG == 0 && s.SALESCODE == item.ArticleCode)
						{
							// A caption is matched on sale area, cash desk, session and receipt
							// number. Once a receipt is attached, later sales rows of the same
							// receipt skip it, so each receipt is added to recs only once.
							foreach (RefundReceiptCaption r in receipts)
								if (r.SareaId == s.SAREAID
								    && r.CashDeskId == s.SYSTEMID
								    && r.SessId == s.SESSID
								    && r.SRecNum == s.SRECNUM
								    && r.Receipt == null)
								{
									var irr = new Receipt(irc, Receipt.ReceiptType.Refund,
									                      ActionDocumentService.UniqueInstance.
									                      	InvoiceRefundReceiptActionDocument.SlotNumber, true, r.SystemType);
									irr.LoadOfflineData(ofDS, r,
									                    ActionDocumentService.UniqueInstance.
									                    	InvoiceRefundReceiptActionDocument.SlotNumber);
									r.Receipt = irr;
									recs.Add(r);
								}
						}
				});
			// No matching receipt shows an error and opens nothing.
			if (recs.Count == 0)
			{
				MessageService.ShowError(CultureStrings.InvoiceReceiptNotFound);
				return;
			}
			
			// transferToRec is still false at this point, so Show receives true.
			InvoicesController.Show(recs.ToArray(), !transferToRec);
		}

        /// <summary>
        /// Checks the given client, not CurrentClient. A null client is ignored; a locked one shows
        /// a warning and clears the whole selection.
        /// </summary>
        public void CheckClientLock(Client client)
        {
            if (client == null)
                return;            
            var tmp = IsClientLocked(client);
            if (tmp)
                ResetState();
        }

		/// <summary>
		/// Returns true only when a client ends up selected. An empty code returns false without
		/// sending any event.
		/// </summary>
		public bool SearchCard(string cardCode)
		{
			if (string.IsNullOrEmpty(cardCode))
				return false;

			Hashtable eventInfo = new Hashtable();
			eventInfo.Add(CashDeskEventInfo.CardCode, cardCode);
            EventCenter.SendEvent(CashDeskEvents.EnteringControllerSearchCard, eventInfo);

			if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.Client_FindByCardCode)))
			{
				eventInfo.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.ExitingControllerSearchCard, eventInfo);

                return false;
			}

			// The card is stored before its client is checked. Every failing branch below calls
			// ResetState, which clears the card again through the CurrentClient setter.
			CurrentCard = LoadCardByCode(cardCode);

			if (CurrentCard == null)
			{
				string warningString = string.Format(CultureStrings.CardNotFound, cardCode);
				MessageService.ShowWarning(warningString, CultureStrings.WarningCaption);
				ResetState();
			}
			else if (CurrentCard.Locked)
			{
				string warningString = string.Format(CultureStrings.CardIsLocked, cardCode);
				MessageService.ShowWarning(warningString, CultureStrings.WarningCaption);
				ResetState();
			}
			else
			{
				// LoadClient also clears the screen invoice before the client is assigned.
				Client client = LoadClient(CurrentCard.ClientID);
				if (IsClientLocked(client))
					ResetState();
				else
					CurrentClient = client;
			}
			return CurrentClient != null;
		}

		public bool IsInvoiceToScreenAccessible()
		{
			return invoiceToScreen != null;
		}

		/// <summary>
		/// Opening is offered only while the client has no basic account in the base currency.
		/// </summary>
		public bool IsOpenAccountsAccessible()
		{
			if (CurrentClient == null)
				return false;

			return BaseCurrencyID.HasValue && (BasicAccount == null);
		}
		
		/// <summary>
		/// Charging needs a basic account that is either deposit or non-local and is not over the
		/// age limit. For example, a local credit account returns false.
		/// </summary>
		public bool IsChargeAccountAccessible()
		{
			if (CurrentClient == null)
				return false;
			if (BaseCurrencyID.HasValue)
			{
				if (BasicAccount != null && (IsDepositAccount(BasicAccount) || !BasicAccount.IsLocal))
				{
                    return !IsNotActualBasicAccount();
				}
			}
			return false;
		}

		/// <summary>
		/// Closing is allowed for any local basic account. A non-local one can be closed only if it
		/// is deposit and the profile flag allows it.
		/// </summary>
		public bool IsCloseAccountsAccessible()
		{
			if (CurrentClient == null)
				return false;
			return BaseCurrencyID.HasValue
			       && BasicAccount != null
			       && (BasicAccount.IsLocal
			           ||
			           (IsDepositAccount(BasicAccount) && Profile.Parameters[CashPvg.CP_Loop_DoAllowRetirementPreviousCreditAccount]));
		}

		/// <summary>
		/// Requires a card, so a client picked from the search list, whose card is set to null,
		/// never gets services.
		/// </summary>
		public bool IsServicesAccessible()
		{
			if (CurrentClient == null)
				return false;

			return IsCardSpecified && (IsChargeAccountAccessible() || IsCloseAccountsAccessible());
		}

		/// <summary>
		/// This method and the two after it share one rule: a client, a base currency and a basic
		/// account.
		/// </summary>
		public bool IsPrintReportAccessible()
		{
			if (CurrentClient == null)
				return false;
			return BaseCurrencyID.HasValue && BasicAccount != null;
		}

		public bool IsPrintToScreenAccessible()
		{
			if (CurrentClient == null)
				return false;
			return BaseCurrencyID.HasValue && BasicAccount != null;
		}

		public bool IsDetailsAccessible()
		{
			if (CurrentClient == null)
				return false;
			return BaseCurrencyID.HasValue && BasicAccount != null;
		}

		/// <summary>
		/// Does not check the client; true for any basic account that is not deposit.
		/// </summary>
		public bool IsCreditBasicAccount()
		{
			return BasicAccount != null && !IsDepositAccount(BasicAccount);
		}

		public bool IsLocalBasicAccount()
		{
			if (CurrentClient == null)
				return false;
			return BasicAccount != null && BasicAccount.IsLocal;
		}

		/// <summary>
		/// Only local basic accounts can be "not actual".
		/// </summary>
		public bool IsNotActualBasicAccount()
		{
            if (BasicAccount == null)
                return false;
            if (!BasicAccount.IsLocal)
                return false;

            // The parameter value is multiplied by 24 and compared with whole hours since opening,
            // truncated by integer division. A value of 2 means 48 hours or more; a missing value
            // defaults to 1, meaning 24 hours, and 23.9 hours counts as 23.
            var hour = Profile.Parameters.GetIntParameter(CashPvg.CP_Acc_MinHoursToCloseAccount) ?? 1;
            var dif = (DateTime.Now.Subtract(BasicAccount.OpenTime).Ticks) / TimeSpan.TicksPerHour;
            return dif >= hour * 24;
		}

		#endregion
        
		#region Depricated or Private methods

		/// <summary>
		/// Every assignment is mirrored into shared data under "DCard", which Hide removes.
		/// </summary>
		private DCard CurrentCard
		{
			get { return currentCard; }
			set
			{
				currentCard = value;
				ApplicationConroller.SharedData.AddOrUpdate("DCard", currentCard);
			}
		}

		private bool IsCardSpecified
		{
			get { return CurrentCard != null; }
		}

		/// <summary>
		/// Null puts the screen in limited mode: no accounts are loaded and most actions are
		/// disabled.
		/// </summary>
		private int? BaseCurrencyID
		{
			get { return base.Profile.CurrencyId; }
		}

		/// <summary>
		/// A null account throws instead of returning false, so callers test for null before
		/// calling.
		/// </summary>
		private bool IsDepositAccount(Account account)
		{
			if (account == null)
				throw new ArgumentNullException("Account");

			return account.AccountTypeValue == AccountTargetType.Deposit;
		}

		/// <summary>
		/// Besides answering, it shows a warning for a locked client. Null returns false.
		/// </summary>
		private bool IsClientLocked(Client client)
		{
			if (client != null)
			{
				if (client.Locked)
				{
					string warningString = string.Format(CultureStrings.ClientIsLocked, client.ClientName);
					MessageService.ShowWarning(warningString, CultureStrings.WarningCaption);
					return true;
				}
			}
			return false;
		}

		private DCard LoadCardByCode(string code)
		{
			return Session.GetGateway<IDCardGateway>().LoadByCode(code);
		}

		private Client LoadClient(int ID)
		{
            invoiceToScreen = null;
			return Session.GetGateway<IClientGateway>().LoadByID(ID);
		}

		/// <summary>
		/// Credits the basic account with an add document under a new Guid, stamped with this cash
		/// desk's sale area and ID. Zero does nothing; a closed or blocked account only warns;
		/// service failures are shown rather than thrown.
		/// </summary>
		private void RefundSum(Money money)
		{
			if (money == new Money(0))
				return;
			if (BasicAccount == null)
				throw new ArgumentNullException("BasicAccount");
			if (BasicAccount.IsClosed)
			{
				MessageService.ShowWarning(CultureStrings.AccountIsClosed);
				return;
			}
			if (BasicAccount.IsBlocked)
			{
				MessageService.ShowWarning(CultureStrings.AccountIsBlocked);
				return;
			}

			try
			{
				var addDoc = new AddDocument(AccountDocSource.CashDeskService, Guid.NewGuid(), BasicAccount.AccountID, money.DecimalAmount);
				addDoc.SAreaID = Profile.SareaId;
				addDoc.SystemID = Profile.CashDeskId;
				AccountService.ProcessDocument(addDoc, false);
			}
			catch (Exception err)
			{
				MessageService.ShowAndLogException(err);
			}
		}

		/// <summary>
		/// Refunds an earlier account document by its ID. Unlike the other overload, it checks no
		/// account state.
		/// </summary>
		private void RefundSum(Guid docIDToRefund, Money money)
		{
			if (money == new Money(0))
				return;

			try
			{
				var payDoc = new PaymentRefundDocument(AccountDocSource.CashDeskService, Guid.NewGuid(), docIDToRefund, money.DecimalAmount);
				payDoc.SAreaID = Profile.SareaId;
				payDoc.SystemID = Profile.CashDeskId;
				
				AccountService.ProcessDocument(payDoc, false);
			}
			catch (Exception err)
			{
				MessageService.ShowAndLogException(err);
			}
		}

		/// <summary>
		/// Convenience overload that discards the loaded data set.
		/// </summary>
		private RefundReceiptCaption[] CreateInvoice(bool createReceipts)
		{
			OfflineReceiptDataSet ofDS;
			return CreateInvoice(createReceipts, out ofDS);
		}
		/// <summary>
		/// Collects account document IDs, fetches the receipt data for them, and builds one caption
		/// per goods sales row, ordered by sale time. When createReceipts is true, each caption
		/// also gets a loaded refund receipt.
		/// </summary>
		private RefundReceiptCaption[] CreateInvoice(bool createReceipts, out OfflineReceiptDataSet offlineDataSet)
		{
			Presenter.SetWaitText(CultureStrings.LoadingReceiptData);
			var accountDocIDs = new List<Guid>();
			var receipts = new List<RefundReceiptCaption>();
			// Nullable Value throws InvalidOperationException when the refund-window parameter is
			// missing. Example: a value of 72 at 10:00 gives a window from 10:00 three days
			// earlier until now.
			var timeInHours = Profile.Parameters.GetIntParameter(CashPvg.CP_Loop_RefundTimeDeviation).Value;
			var dt = DateTime.Now;
			var startDate = dt.AddHours(-timeInHours);

			//обновляем данные по текущему аккаунту на локальном кассовом компьютере, для более аккуратного определения признака offline/online
			RefreshAccountData(BasicAccount);
			if (!Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).HasValue)
				throw new MPControllerException(CultureStrings.MainAccountTypeNotSpecify);

			int basicAccountTypeID = Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).Value;
			// Reads IsLocal after the refresh above. Only non-local accounts with a positive
			// window are limited by time; otherwise all documents are requested.
			if (!BasicAccount.IsLocal && timeInHours > 0)
			{
                accountDocIDs.AddRange(AccountService.GetAccountDocID(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID, startDate, dt));
			}
			else
			{
                accountDocIDs.AddRange(AccountService.GetAccountDocID(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID));
			}

			AccountType accountType = Session.GetGateway<IAccountTypeGateway>().LoadByID(basicAccountTypeID);
			// For a deposit main type, bonus-account documents are merged in, skipping IDs already
			// collected.
			if (accountType.IsTypeDeposit)
			{
				Guid[] wrkDocs;

				if (!BasicAccount.IsLocal && timeInHours > 0)
					wrkDocs = AccountService.GetAccountDocID(BonusAccount.ClientID, BonusAccount.AccountTypeID, BonusAccount.CurrencyID, startDate, dt);
				else
					wrkDocs =
						AccountService.GetAccountDocID(BonusAccount.ClientID, BonusAccount.AccountTypeID,
						                               BonusAccount.CurrencyID);
				foreach (Guid docId in wrkDocs)
					if (!accountDocIDs.Contains(docId))
						accountDocIDs.Add(docId);
			}
			Presenter.SetWaitText(CultureStrings.LoadingReceiptData);

			offlineDataSet = OnlineServiceManager.RefundRec.GetReceiptData(accountDocIDs.ToArray());
			Presenter.SetWaitText(CultureStrings.CreatingInvoice);
            // The view keeps only current rows tagged as goods and sorts them by sale time.
            var view = new DataView(offlineDataSet.SALES, 
                                    String.Format("{0}={1}", SyncConst.Sales.SalesTag, (int)EnSALESTAG.sal_Goods), 
                                    SyncConst.Sales.SalesTime, 
                                    DataViewRowState.CurrentRows);
            
            for (var i = 0; i < view.Count; i++)
				receipts.Add(new RefundReceiptCaption((OfflineReceiptDataSet.SALESRow) view[i].Row));
			if (createReceipts)
			{
                var irc = new InvoiceReceiptController(Session);
				foreach (RefundReceiptCaption receipt in receipts)
				{
					var irr = new Receipt(
						irc,
						Receipt.ReceiptType.Refund,
						ActionDocumentService.UniqueInstance.InvoiceRefundReceiptActionDocument.SlotNumber,
						true,
						receipt.SystemType);

					irr.LoadOfflineData(offlineDataSet, receipt,
					                    ActionDocumentService.UniqueInstance.
					                    	InvoiceRefundReceiptActionDocument.SlotNumber);
					receipt.Receipt = irr;
				}
			}
			return receipts.ToArray();
		}

		/// <summary>
		/// Uses new close controllers rather than the cached ones, so building an order leaves the
		/// open forms' state untouched.
		/// </summary>
		private DocumentForPrint CreateClientOrder()
		{
			PrinterFeatures printerFeatures = DeviceManager.PrintManager.GetPrinterFeatures(PrintManager.PrinterType.FiscalPrinter);
			var printController = new PrintController(Session);
			var creator = new PrintDocumentCreator(Session.PermissionChecker, printController, printController, Profile);

			DocumentForPrint order;
			if (BasicAccount.AccountTypeValue == AccountTargetType.Deposit)
			{
				var controller = new CloseDepositAccountController(Session);
				// All three accounts are refreshed from the server before the sales are loaded.
				order = controller.LoadClientSales(RefreshAccountData(BasicAccount),
				                                   RefreshAccountData(BonusAccount),
				                                   RefreshAccountData(PawningAccount));
			}
			else
			{
				var controller = new CloseCreditAccountController(Session);
				order = controller.LoadClientSales(RefreshAccountData(BasicAccount),
				                                   RefreshAccountData(BonusAccount),
				                                   RefreshAccountData(PawningAccount));
			}
			return creator.CreateClientOrder(order, printerFeatures, CurrentClient, BasicAccount);
		}

		/// <summary>
		/// Computes the amount the invoice should cover from server-side account sums.
		/// </summary>
		private Money GetReceiptSum()
		{
			if (!Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).HasValue)
				throw new MPControllerException(CultureStrings.MainAccountTypeNotSpecify);

			Money summ, closedSumm;
			Money tmpSumm;
			Money bonusSumm, closedBonusSumm;
			Money summRefund, bonusSummRefund;
			Money closedSummRefund, closedBonusSummRefund;
			var basicAccountTypeID = Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).Value;

			// summ and closedSumm come from the overload without the extra argument. The refund
			// pair below comes from the overload that passes 4.
			AccountService.GetAccountSum(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID, out summ, out closedSumm);

			AccountType accountType = Session.GetGateway<IAccountTypeGateway>().LoadByID(basicAccountTypeID);

			if (accountType.IsTypeCredit)
			{
                //кредитные счета в первую очередь закрываются на сумму возвратов, т.е. сумма, на которую сформирован счет  = сумма по Sale - возвратам
                //закрытые возвраты уже компенсируются performed'ом на клиента
				tmpSumm = closedSumm - summ;
			}
			else
			{
				AccountService.GetAccountSum(BonusAccount.ClientID, BonusAccount.AccountTypeID, BonusAccount.CurrencyID,
				                             out bonusSumm, out closedBonusSumm);
				AccountService.GetAccountSum(BonusAccount.ClientID, BonusAccount.AccountTypeID, BonusAccount.CurrencyID,
				                             4, out bonusSummRefund, out closedBonusSummRefund);
				AccountService.GetAccountSum(BasicAccount.ClientID, BasicAccount.AccountTypeID, BasicAccount.CurrencyID,
				                             4, out summRefund, out closedSummRefund);
				// Any non-credit type takes this branch. Example: closedSumm 500, summ 200,
				// summRefund 50 gives a1 = 500 − 150 = 350, and the bonus part is added the same
				// way.
				Money a1 = closedSumm  - (summ - summRefund);
				Money b1 = closedBonusSumm - (bonusSumm - bonusSummRefund);
				tmpSumm = a1 + b1;
			}
			return tmpSumm;
		}

		#region Child Controllers

		/// <summary>
		/// The search controller gets its own hide handler, which reads the selected client,
		/// instead of the generic forwarder.
		/// </summary>
		private FindClientController FindClientController
		{
			get
			{
				if (findClientController == null)
				{
					findClientController = new FindClientController(Session);
					findClientController.ControllerHide += FindClientController_ControllerHide;
				}
				return findClientController;
			}
		}

		private OpenCreditLoopController OpenCreditLoopController
		{
			get
			{
				if (openCreditLoopController == null)
				{
					openCreditLoopController = new OpenCreditLoopController(Session);
					openCreditLoopController.ControllerHide += OnControllerHide;
				}
				return openCreditLoopController;
			}
		}

		private OpenDepositLoopController OpenDepositLoopController
		{
			get
			{
				if (openDepositLoopController == null)
				{
					openDepositLoopController = new OpenDepositLoopController(Session);
					openDepositLoopController.ControllerHide += OnControllerHide;
				}
				return openDepositLoopController;
			}
		}

		private ChargeLoopController ChargeLoopController
		{
			get
			{
				if (chargeLoopController == null)
				{
					chargeLoopController = new ChargeLoopController(Session);
					chargeLoopController.ControllerHide += OnControllerHide;
				}
				return chargeLoopController;
			}
		}

		private CloseCreditAccountController CloseCreditAccountController
		{
			get
			{
				if (closeCreditAccountController == null)
				{
					closeCreditAccountController = new CloseCreditAccountController(Session);
					closeCreditAccountController.ControllerHide += OnControllerHide;
				}
				return closeCreditAccountController;
			}
		}

		private CloseDepositAccountController CloseDepositAccountController
		{
			get
			{
				if (closeDepositAccountController == null)
				{
					closeDepositAccountController = new CloseDepositAccountController(Session);
					closeDepositAccountController.ControllerHide += OnControllerHide;
				}
				return closeDepositAccountController;
			}
		}

		private InvoicesController InvoicesController
		{
			get
			{
				if (invoicesController == null)
				{
					invoicesController = new InvoicesController(Session);
					invoicesController.ControllerHide += OnControllerHide;
				}
				return invoicesController;
			}
		}

		private AdditionalServicesController AdditionalServicesController
		{
			get
			{
				if (additionalServicesController == null)
				{
					additionalServicesController = new AdditionalServicesController(Session);
					additionalServicesController.ControllerHide += OnControllerHide;
				}
				return additionalServicesController;
			}
		}

		#endregion

		#region Child Controller EventHandlers

		/// <summary>
		/// The card is cleared before the client is assigned, so a card from an earlier client is
		/// not kept. The exit event is sent even when nothing was chosen.
		/// </summary>
		private void FindClientController_ControllerHide(object sender, EventArgs args)
		{
			FindClientController findClient = sender as FindClientController;
			if (findClient != null)
			{
				if (findClient.SelectedClient != null)
				{
					CurrentCard = null;
					CurrentClient = findClient.SelectedClient;
				}
			}
            EventCenter.SendEvent(CashDeskEvents.ExitingControllerShowClientFind);
		}

		/// <summary>
		/// Forwards the child's FormResult to ChildFormClosed subscribers. Senders that are not
		/// IGuiController are ignored.
		/// </summary>
		private void OnControllerHide(object sender, EventArgs args)
		{
			IGuiController controller = sender as IGuiController;
			if (controller != null)
				OnChildFormClosed(new FormResultEventArgs(controller.FormResult));
		}

		#endregion

		#region AccountService methods

		/// <summary>
		/// The URL and timeout, defaulting to 5 when unset, are read only once. Later profile
		/// changes do not reach the cached service.
		/// </summary>
		private IAccountService AccountService
		{
			get
			{
				if (accountService == null)
				{
					var exchangeServiceTimeout = Profile.Parameters.GetIntParameter(CashPvg.CP_Comm_ExchangeServiceTimeout) ?? 5;
					accountService = AccountFactory.CreateRemoteService(
						Profile.Parameters[CashSPvg.ProcServerUrl], exchangeServiceTimeout);
				}
				return accountService;
			}
		}

		/// <summary>
		/// The accounts are nulled first, so a previous client's accounts never survive a change.
		/// With no client or no base currency, all three stay null.
		/// </summary>
		private void LoadCurrentClientAccounts()
		{
			BasicAccount = null;
			BonusAccount = null;
			PawningAccount = null;

			if (CurrentClient == null)
				return;

			int? baseCurrencyId = BaseCurrencyID;
			if (!baseCurrencyId.HasValue)
				return;

			try
			{
				Account[] accounts = null;
				Presenter.ShowWait(CultureStrings.ProcessingServerWait,
				                   () => accounts = AccountService.LoadAccounts(CurrentClient.ClientID, true));
				if (accounts == null || accounts.Length == 0)
					return;
				// Only accounts in the base currency are considered, each compared with the three
				// configured type IDs. If two accounts share a type, the later one in the array
				// wins, and an unset parameter matches nothing.
				for (int i = 0; i < accounts.Length; i++)
					if (accounts[i].CurrencyID == (baseCurrencyId ?? 0))
					{
						if (accounts[i].AccountTypeID == Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID))
							BasicAccount = accounts[i];

						if (accounts[i].AccountTypeID ==
						    Profile.Parameters.GetIntParameter(CashPvg.BonusAccountTypeID))
							BonusAccount = accounts[i];

						if (accounts[i].AccountTypeID ==
						    Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID))
							PawningAccount = accounts[i];
					}
			}
			catch (Exception err)
			{
				// The inner exception is shown when there is one.
				if (err.InnerException == null)
					MessageService.ShowAndLogException(err);
				else
					MessageService.ShowAndLogException(err.InnerException);
				// Clearing the client re-enters the CurrentClient setter, which calls this method
				// again. That call returns early because there is no client.
				CurrentClient = null;
			}
		}

		/// <summary>
		/// Copies the server's values into the same Account instance, so the fields held by this
		/// controller are updated too. Null in gives null out.
		/// </summary>
		private Account RefreshAccountData(Account targetAccount)
		{
			if (targetAccount == null)
				return null;

			Account accountData = null;
			try
			{
				Presenter.ShowWait(CultureStrings.ProcessingServerWait,
				                   () => accountData = AccountService.GetAccountData(targetAccount.AccountID));
				// This throw is caught just below. On any failure the error is shown and the
				// account is returned unchanged, with its old values.
				if (accountData == null)
					throw new ArgumentException("Account not found");

				targetAccount.AccountSum = accountData.AccountSum;
				targetAccount.CloseTime = accountData.CloseTime;
				targetAccount.Comment = accountData.Comment;
				targetAccount.IsBlocked = accountData.IsBlocked;
				targetAccount.IsClosed = accountData.IsClosed;
				targetAccount.MaxCredit = accountData.MaxCredit;
				targetAccount.OpenTime = accountData.OpenTime;
			}
			catch (Exception err)
			{
				if (err.InnerException == null)
					MessageService.ShowAndLogException(err);
				else
					MessageService.ShowAndLogException(err.InnerException);
			}
			return targetAccount;
		}

		#endregion

		#region Проверка системных настроек

		/// <summary>
		/// Checks the settings in a fixed order and stops at the first problem, showing a warning
		/// with the settings-error caption and returning false.
		/// </summary>
		private bool IsSystemTypesCorrect()
		{
			if (!Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).HasValue)
			{
				MessageService.ShowWarning(CultureStrings.BasicAccountTypeNotSpecify, CultureStrings.SettingsError);
				return false;
			}
			if (!Profile.Parameters.GetIntParameter(CashPvg.BonusAccountTypeID).HasValue)
			{
				MessageService.ShowWarning(CultureStrings.BonusAccountTypeNotSpecify, CultureStrings.SettingsError);
				return false;
			}
			if (!Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).HasValue)
			{
				MessageService.ShowWarning(CultureStrings.PawningAccountTypeNotSpecify, CultureStrings.SettingsError);
				return false;
			}

			var basicAccountTypeId = Profile.Parameters.GetIntParameter(CashPvg.MainAccountTypeID).Value;
			var bonusAccountTypeId = Profile.Parameters.GetIntParameter(CashPvg.BonusAccountTypeID).Value;
			var pawningAccountTypeId = Profile.Parameters.GetIntParameter(CashPvg.PawningAccountTypeID).Value;

			// Each configured type ID must exist in the account-type gateway.
			var basicAT = Session.GetGateway<IAccountTypeGateway>().LoadByID(basicAccountTypeId);
			if (basicAT == null)
			{
				MessageService.ShowWarning(string.Format(CultureStrings.BasicAccountTypeNotExist, basicAccountTypeId),
				                           CultureStrings.SettingsError);
				return false;
			}

			// A deposit basic type also needs the ChargeAccountPurchase article parameter.
			if (basicAT.IsTypeDeposit)
				if (!Profile.Parameters.GetIntParameter(CashPvg.ChargeAccountPurchase).HasValue)
				{
					MessageService.ShowWarning(CultureStrings.ChargeAccountArtNotSpecify, CultureStrings.SettingsError);
					return false;
				}

			var bonusAT = Session.GetGateway<IAccountTypeGateway>().LoadByID(bonusAccountTypeId);
			if (bonusAT == null)
			{
				MessageService.ShowWarning(string.Format(CultureStrings.BonusAccountTypeNotExist, bonusAccountTypeId),
				                           CultureStrings.SettingsError);
				return false;
			}
			// The bonus type must not be a credit type.
			if (bonusAT.IsTypeCredit)
			{
				MessageService.ShowWarning(CultureStrings.BonusTypeIsCredit, CultureStrings.SettingsError);
				return false;
			}

			var pawningAT = Session.GetGateway<IAccountTypeGateway>().LoadByID(pawningAccountTypeId);
			if (pawningAT == null)
			{
				MessageService.ShowWarning(string.Format(CultureStrings.PawningAccountTypeNotExist, pawningAccountTypeId),
				                           CultureStrings.SettingsError);
				return false;
			}

			// The three type IDs must be pairwise distinct.
			if (basicAccountTypeId == bonusAccountTypeId)
			{
				MessageService.ShowWarning(CultureStrings.BasicTypeSameBonusType, CultureStrings.SettingsError);
				return false;
			}
			if (basicAccountTypeId == pawningAccountTypeId)
			{
				MessageService.ShowWarning(CultureStrings.BasicTypeSamePawningType, CultureStrings.SettingsError);
				return false;
			}
			if (bonusAccountTypeId == pawningAccountTypeId)
			{
				MessageService.ShowWarning(CultureStrings.BonusTypeSamePawningType, CultureStrings.SettingsError);
				return false;
			}

			// Only when pawning money getting is enabled must the pawning type match the basic
			// type in value and kind, and a pawning article code must be set.
			if (IsGettingPawningAccessible)
			{
				if (basicAT.AccountTypeValue != pawningAT.AccountTypeValue)
				{
					MessageService.ShowWarning(CultureStrings.BasicTypeNotSamePawningType, CultureStrings.SettingsError);
					return false;
				}
				if (basicAT.AccountKindValue != pawningAT.AccountKindValue)
				{
					MessageService.ShowWarning(CultureStrings.BasicTypeNotSamePawningType2, CultureStrings.SettingsError);
					return false;
				}
				if (!Profile.Parameters.GetIntParameter(CashPvg.PawningMoneyGettingArtCode).HasValue)
				{
					MessageService.ShowWarning(CultureStrings.PawningArtNotSpecify, CultureStrings.SettingsError);
					return false;
				}
			}

			// The NotFoundArt parameter is required in every configuration.
			if (!Profile.Parameters.GetIntParameter(CashPvg.NotFoundArt).HasValue)
			{
				MessageService.ShowWarning(CultureStrings.NotFoundArtNotSpecify, CultureStrings.SettingsError);
				return false;
			}

			return true;
		}

		#endregion

        #endregion
	}
}
