/*
 * Runs the dialog that opens a new account for a client. Show(account, client) stores the account
 * to fill. The view reads currencies and account types, each loaded once from gateways, and calls
 * GetViewParams to learn which amounts are editable for a type. Save confirms and validates the
 * input and copies it into the account. It then either opens the account at once through the
 * remote account service, or queues a local request when the server is not root and the account is
 * not local. Either way it broadcasts AccountOpened, or broadcasts AccountOpenedError and
 * rethrows.
 */
using System;
using System.Collections;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.CommonUnits.UserInterface;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;

using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	using Client = QuaneRen.MP2003.Entities.Client;
	public class OpenAccountController : GuiController<IOpenAccountPresenter>
	{
		#region private fields

		/// <summary>
		/// The account passed to Show. Save fills it from the form and marks it as no longer new.
		/// </summary>
		private Account currentAccount;
		private Client currentClient;
		private IAccountService accountService;

		/// <summary>
		/// Caches filled on first read of Currencies and AccountTypes. FindCurrency and
		/// FindAccountType search them for the life of the controller.
		/// </summary>
		private Currency[] currencies;
		private AccountType[] accountTypes;

		#endregion

		#region .ctor

		public OpenAccountController( QuaneRen.MP2003.CommonUnits.SessionManagement.ISession session )
			: base( session )
		{
		} 
		#endregion

		#region properties

		public Account CurrentAccount
		{
			get { return currentAccount; }
		}

		public Currency[] Currencies
		{
			get
			{
				if ( currencies == null )
				{
					currencies = LoadAllCurrencies();
				}

				return currencies;
			}
		}

		public AccountType[] AccountTypes
		{
			get
			{
				if ( accountTypes == null )
				{
					accountTypes = LoadAllAccountTypes();
				}
				
				return accountTypes;
			}
		} 
		#endregion

		#region public methods

		public void Show( Account account, Client client )
		{
			currentAccount = account;
			currentClient = client;
			base.Show();
		}

		public override void Show()
		{
			// hide forbidden method for outer call
			throw new Exception("The method is not implemented.");
		}

		public CheckProperty[] GetCheckProperties()
		{
			return CheckProperty.GetList();
		}

		public override void Hide()
		{
			// hide forbidden method for outer call
			throw new Exception( "The method is not implemented." );
		}

		public void Cancel()
		{
			this.FormResult = FormResult.Cancel;
			base.Hide();
		}

		/// <summary>
		/// Asks for confirmation before validating, so the cashier is asked even when the input is
		/// incomplete. Any warning or a declined question returns with the form open. Currency and
		/// type must be chosen, a credit type needs a non-zero limit, and a blocked non-credit
		/// account may not have a positive sum.
		/// </summary>
		public void Save( AccountParams accountParams )
		{
			bool userResult = MessageService.ShowQuestion( String.Format(CultureStrings.IsAccountOpen, currentClient.ClientName), CultureStrings.QuestionCaption );

			if ( !userResult )
			{
				return;
			}

			if ( !accountParams.CurrencyID.HasValue )
			{
				this.MessageService.ShowWarning( CultureStrings.CurrencyNotSpecified, CultureStrings.WarningCaption );
				return;
			}

			if ( !accountParams.AccountTypeID.HasValue )
			{
				this.MessageService.ShowWarning( CultureStrings.AccountTypeNotSpecified, CultureStrings.WarningCaption );
				return;
			}

			if ( IsCreditType( accountParams.AccountTypeID.Value ) )
			{
				// Only an exact zero limit is rejected here.
				if ( accountParams.LimitValue.Amount == 0 )
				{
					MessageService.ShowWarning( CultureStrings.MaxCreditIsZero, CultureStrings.WarningCaption );
					return;
				}
			}
			else
			{
				// For example, a blocked account opened with sum 100 is refused, while sum 0
				// passes.
				if ( accountParams.Locked && accountParams.SumValue.Amount > 0 )
				{
					MessageService.ShowWarning( CultureStrings.BlockedAccountMustBeZeroBalance, CultureStrings.WarningCaption );
					return;
				}
			}

			// Set params

			CurrentAccount.Currency = FindCurrency( accountParams.CurrencyID.Value );
			// The Find methods search the cached lists and return null when the ID is not among
			// them.
			CurrentAccount.AccountType = FindAccountType( accountParams.AccountTypeID.Value );
			CurrentAccount.AccountSum = accountParams.SumValue;
			CurrentAccount.MaxCredit = accountParams.LimitValue;
			CurrentAccount.Comment = accountParams.Comment;
			CurrentAccount.IsBlocked = accountParams.Locked;

			// Save account

			Hashtable globalEvent = new Hashtable();
			// Built before the try so that the error event in the catch also carries the client.
			globalEvent.Add( CashDeskEventInfo.ClientInfo, currentClient);

			try
			{
                // Asked of the processing server under a wait screen every time Save runs.
                bool isRootServer = false;
				this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
					new WaitMethodInvoker( () =>
					{
						isRootServer = AccountService.GetIsRootProcessing();
					} ) );

				// A root processing server, or a local account, is opened at once through the
				// service. Otherwise a local request is saved through the gateway and the cashier
				// is told that the opening will take time.
				if ( isRootServer || CurrentAccount.IsLocal )
				{
					this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
						new WaitMethodInvoker( () =>
						{
							SaveAccountDirectly(CurrentAccount);
						} ) );
				}
				else
				{
					ILocalRequestGateway gw = Session.GetGateway<ILocalRequestGateway>();

					// The request carries the account's client, currency, type, comment and
					// blocked flag, each as a RequestItem with a numeric key.
					LocalRequest localRequest = gw.CreateNew( this.Profile.SareaId, this.Profile.CashDeskId );
					localRequest.TargetSystem = 10;
					localRequest.RequestType = 1;

					localRequest.AddRequestItem(new RequestItem( 3, CurrentAccount.ClientID ));
					localRequest.AddRequestItem(new RequestItem( 4, CurrentAccount.CurrencyID ));
					localRequest.AddRequestItem(new RequestItem( 2, CurrentAccount.AccountTypeID ));
					localRequest.AddRequestItem(new RequestItem( 8, CurrentAccount.Comment ));
										
					localRequest.AddRequestItem(new RequestItem( 7, QuaneRen.MP2003.CommonUnits.DataAccess.DataMapperHelper.BoolToDbData( CurrentAccount.IsBlocked ) ));
					localRequest.AddRequestItem(new RequestItem( 10, 2 ));

					// A balance item is sent only for current accounts, and as 0 when blocked; a
					// limit item is sent only for credit accounts, so other types carry neither.
					if ( CurrentAccount.AccountTypeValue == AccountTargetType.Current )
					{
						if ( CurrentAccount.IsBlocked )
						{
							localRequest.AddRequestItem(new RequestItem( 5, 0 ));
						}
						else
						{
							localRequest.AddRequestItem(new RequestItem( 5, CurrentAccount.AccountSum.Amount ));
						}
					}

					if ( CurrentAccount.AccountTypeValue == AccountTargetType.Credit )
					{
						localRequest.AddRequestItem(new RequestItem( 6, CurrentAccount.MaxCredit.Amount ));
					}

					gw.Save( localRequest );

					MessageService.ShowInfo( CultureStrings.WaitGlobalAccountOpenning );
				}

				// Set on both paths, the queued one included, before AccountOpened is broadcast
				// with the account.
				CurrentAccount.IsNew = false;
				
				globalEvent.Add( CashDeskEventInfo.AccountItem, CurrentAccount );
				CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountOpened, globalEvent );
			}
			catch ( Exception ex )
			{
				// A failure is broadcast with its message and rethrown, which skips FormResult and
				// Hide.
				globalEvent.Add( CashDeskEventInfo.MessageException, ex.Message );
				CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountOpenedError, globalEvent );
				throw;
			}

			this.FormResult = FormResult.Ok;
            base.Hide();
		}

		/// <summary>
		/// Tells the view what it may edit for a chosen type and what values to show. The sum is
		/// editable only for a type that is neither credit nor cashless, and is forced to 0
		/// otherwise. The limit is editable only for credit types and is filled with the type's own
		/// MaxCredit, not with current input. For example, a credit type gives a disabled sum of 0
		/// and a limit equal to the type's MaxCredit. An unknown ID throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public ViewParams GetViewParams( int accountTypeID, Money currentSum )
		{
			AccountType accountType = Session.GetGateway<IAccountTypeGateway>().LoadByID( accountTypeID );

			if ( accountType == null )
			{
				throw new ArgumentOutOfRangeException( "AccountTypeID", "Account type not found" );
			}

			ViewParams viewParams = new ViewParams();
			viewParams.AccountTypeDescription = accountType.AccountTypeDescription;
			viewParams.AccountKindDescription = accountType.AccountKindDescription;

			viewParams.SumValueEnabled = !accountType.IsTypeCredit && !accountType.IsKindCashless;

			if ( viewParams.SumValueEnabled )
			{
				viewParams.SumValue = currentSum;
			}
			else
			{
				viewParams.SumValue = new Money( 0 );
			}

			viewParams.LimitValueEnabled = accountType.IsTypeCredit;

			if ( viewParams.LimitValueEnabled )
			{
				viewParams.LimitValue = accountType.MaxCredit;
			}
			else
			{
				viewParams.LimitValue = new Money( 0 );
			}

			return viewParams;
		}  
		#endregion

		#region private methods
		
		private AccountType[] LoadAllAccountTypes()
		{
			return Session.GetGateway<IAccountTypeGateway>().LoadAll();
		}

		private AccountType FindAccountType( int accountTypeID )
		{
			foreach ( AccountType accountType in this.AccountTypes )
			{
				if ( accountType.AccountTypeID == accountTypeID )
				{
					return accountType;
				}
			}

			return null;
		}

		/// <summary>
		/// Loads the type from the gateway on every call instead of using the cache. An unknown ID
		/// throws ArgumentOutOfRangeException, which escapes from Save.
		/// </summary>
		private bool IsCreditType( int accountTypeID )
		{
			AccountType type = Session.GetGateway<IAccountTypeGateway>().LoadByID( accountTypeID );

			if ( type == null )
			{
				throw new ArgumentOutOfRangeException( "AccountTypeID", "Account type not found" );
			}

			return type.IsTypeCredit;
		}

		private Currency[] LoadAllCurrencies()
		{
			return Session.GetGateway<ICurrencyGateway>().LoadAll();
		}

		private Currency FindCurrency( int currencyID )
		{
			foreach ( Currency currency in this.Currencies )
			{
				if ( currency.CurrencyID == currencyID )
				{
					return currency;
				}
			}

			return null;
		}

		/// <summary>
		/// Uses the same lazy creation and timeout rule as MovementAccountController.
		/// </summary>
		private IAccountService AccountService
		{
			get
			{
				if ( accountService == null )
                {
                    int socketTimout = 5;

					if ( Profile.Parameters.GetIntParameter( CashPvg.PvgSocketTimout ).HasValue )
					{
						socketTimout = Profile.Parameters.GetIntParameter( CashPvg.PvgSocketTimout ).Value;
                    }

                    accountService = AccountFactory.CreateRemoteService
                        ( Profile.Parameters[ CashSPvg.ProcServerUrl ], socketTimout );
                }

				return accountService;
			}
		}

		/// <summary>
		/// Opens the account through the service: credit types with their MaxCredit, other types
		/// without an amount. The returned ID is then used for any opening deposit.
		/// </summary>
		private void SaveAccountDirectly( Account account )
		{
			Guid accountID = Guid.Empty;

			if ( account.AccountTypeValue == AccountTargetType.Credit )
			{
				accountID = AccountService.OpenCreditAccount( account.AccountTypeID,
					account.CurrencyID,
					account.ClientID,
					account.MaxCredit.DecimalAmount,
					account.Comment,
					account.IsBlocked);
			}
			else
			{
				accountID = AccountService.OpenAccount( account.AccountTypeID,
					account.CurrencyID,
					account.ClientID,
					account.Comment,
					account.IsBlocked);
			}

			// A deposit is posted only for an unblocked current account with a positive sum. For
			// example, a sum of 150 gives an AddDocument of 150 against the new ID; a credit
			// account's sum is never deposited.
			if ( account.AccountSum.DecimalAmount > 0 && !account.IsBlocked && account.AccountTypeValue == AccountTargetType.Current )
			{
				// Add money to new account
				AddDocument depositDoc = new AddDocument( AccountDocSource.UserCashDesk, Guid.NewGuid(), accountID, account.AccountSum.DecimalAmount );
				depositDoc.SAreaID = this.Profile.SareaId;
				depositDoc.SystemID = this.Profile.CashDeskId;

				AccountService.ProcessDocument( depositDoc, false );
			}

			account.IsNew = false;
		}
		#endregion

	}
}
