/*
 * Runs the cash-desk dialog that moves money on one client account: a charge, a withdrawal, or a
 * shift from another of the client's accounts into it. Callers open it with Show(account, client,
 * type), which stores the state every other member reads; the parameterless Show and Hide throw.
 * ExecuteOperation checks the sum, asks the cashier to confirm and checks the balance or credit
 * limit. It then hands off to a private method that posts a document to the remote account service
 * under a wait screen and broadcasts a success or error event. The form closes with Ok only when
 * those steps run through.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;

using CashDeskSys = QuaneRen.MP2003.CashDesk.CashDeskSys;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
	using Client = QuaneRen.MP2003.Entities.Client;
	public class MovementAccountController : GuiController<IMovementAccountPresenter>
	{
		#region Private Fields
		
		/// <summary>
		/// Set by Show(account, client, type). It chooses the captions, the branch taken in
		/// ExecuteOperation, and whether Accounts loads anything.
		/// </summary>
		private MovementType accountMovementType;
		/// <summary>
		/// The account the form acts on. In Shifting it is the receiving account, named as target
		/// in the success event.
		/// </summary>
		private Account currentAccount;
		private Client currentClient;
		private IAccountService accountService;
		/// <summary>
		/// Cache behind Accounts. Show resets it to null, so each opening reloads the list for the
		/// new account and client.
		/// </summary>
		private Account[] accounts;

		#endregion

		#region .ctor

		public MovementAccountController( QuaneRen.MP2003.CommonUnits.SessionManagement.ISession session )
			: base( session )
		{
		}

		#endregion

		#region pubic properties

		public MovementType AccountMovementType
		{
			get
			{
				return this.accountMovementType;
			}
		}

		public string FormCaption
		{
			get
			{
				switch ( accountMovementType )
				{
					case MovementType.Charge:
						return String.Format( CultureStrings.ChargeFormCaption, currentAccount.AccountNumber );
					case MovementType.Withdraw:
						return String.Format( CultureStrings.WithdrawFormCaption, currentAccount.AccountNumber );
					case MovementType.Shifting:
						return String.Format( CultureStrings.ExtShiftingControllerName, currentAccount.AccountNumber, currentAccount.AccountTypeName );

					default:
						return String.Empty;
				}
			}
		}

		/// <summary>
		/// True only for Shifting, the one mode in which a second account has to be picked.
		/// </summary>
		public bool IsAccountListVisibled
		{
			get
			{ 
				return this.accountMovementType == MovementType.Shifting;
			}
		}

		public string SumLabelCaption
		{
			get
			{
				switch ( accountMovementType )
				{
					case MovementType.Charge:
						return CultureStrings.ChargeSum;
					case MovementType.Withdraw:
						return CultureStrings.WithdrawSum;
					case MovementType.Shifting:
						return CultureStrings.ShiftingSum;
					default:
						return String.Empty;
				}
			}
		}

		/// <summary>
		/// Null outside Shifting. Otherwise it is loaded on first read and cached; once loaded it
		/// is never null, because LoadClientAccounts returns an empty array on failure.
		/// </summary>
		public Account[] Accounts
		{
			get
			{
				if ( accountMovementType != MovementType.Shifting )
				{
					return null;
				}

				if ( accounts == null )
				{
					accounts = LoadClientAccounts();
				}

				return accounts;
			}
		} 
		#endregion

		#region public methods
		
		/// <summary>
		/// The entry point callers use in place of the parameterless Show. State is stored and the
		/// cache cleared before base.Show(). In Shifting with no candidate accounts, the form shows
		/// an info message and closes at once with FormResult.Ok.
		/// </summary>
		public void Show( Account account, Client client, MovementType accountMovementType )
		{
			currentAccount = account;
			currentClient = client;
			this.accountMovementType = accountMovementType;
			accounts = null;

			base.Show();

			if ( this.accountMovementType == MovementType.Shifting )
			{
				// Reading Accounts here triggers the server load after the form is shown.
				if ( this.Accounts == null || this.Accounts.Length == 0 )
				{
					this.MessageService.ShowInfo( CultureStrings.NotAccountsForMoving, CultureStrings.InfoCaption );
					this.FormResult = FormResult.Ok;
					base.Hide();
				}
			}
		}

		/// <summary>
		/// Throws on any outside call. This class closes itself through base.Hide() in Cancel,
		/// ExecuteOperation and Show, and each of those sets FormResult first.
		/// </summary>
		public override void Hide()
		{
			// hide forbidden method for outer call
			throw new Exception( "The method is not implemented." );
		}

		/// <summary>
		/// Throws on any call. Show(account, client, type) goes to base.Show() directly.
		/// </summary>
		public override void Show()
		{
			// hide forbidden method for outer call
			throw new Exception( "The method is not implemented." );
		}

		/// <summary>
		/// Closes with FormResult.Cancel and makes no server call.
		/// </summary>
		public void Cancel()
		{
			this.FormResult = FormResult.Cancel;
            base.Hide();
		}

		/// <summary>
		/// Validates and performs the movement chosen in Show; shiftingAccount is read only in
		/// Shifting. A zero sum, a declined question or a failed limit check leaves the form open
		/// for another try. An exception from the private call propagates out before FormResult is
		/// set.
		/// </summary>
		public void ExecuteOperation( Money operationSum, Account shiftingAccount )
		{
			bool isProcess = true;
			// 1. sum must not be zero

			if ( operationSum == new Money( 0 ) )
			{
				this.MessageService.ShowWarning( CultureStrings.IncorrectOperationSum, CultureStrings.WarningCaption );
				return;
			}

			// 2. operation

			switch ( accountMovementType )
			{
				case MovementType.Charge:
					// User confirm
					string questionMsg = String.Format( CultureStrings.IsAccountCharge,
						operationSum.ToString("F"), this.currentAccount.CurrencyName, this.currentAccount.AccountTypeName, this.currentClient.ClientName );
					bool isOk = this.MessageService.ShowQuestion( questionMsg, CultureStrings.QuestionCaption );

					// check
					if ( !isOk )
					{
						isProcess = false;
					}
					else
					{
						// A credit account cannot be charged more than its AccountSum. For
						// example, AccountSum 200 and sum 300 gives 200 < 300, so a warning is
						// shown and nothing is charged. Other account types get no upper check
						// here.
						if ( this.currentAccount.AccountTypeValue == AccountTargetType.Credit && this.currentAccount.AccountSum < operationSum )
						{
							this.MessageService.ShowWarning( CultureStrings.ChargeSumIsGreaterAccountSum, CultureStrings.WarningCaption );
							isProcess = false;
						}

						// invoke charge
						if ( isProcess )
						{
							this.ChargeAccount( operationSum );
						}
					}
					break;

				case MovementType.Withdraw:
					// User confirm
					questionMsg = String.Format( CultureStrings.IsAccountWithdraw,
						operationSum.ToString( "F" ), this.currentAccount.CurrencyName, this.currentAccount.AccountTypeName, this.currentClient.ClientName );
					isOk = this.MessageService.ShowQuestion( questionMsg, CultureStrings.QuestionCaption );

					// check
					if ( !isOk )
					{
						isProcess = false;
					}
					else
					{
						if ( this.currentAccount.AccountTypeValue == AccountTargetType.Credit )
						{
							// For a credit account, AccountSum plus the new sum must stay within
							// MaxCredit. With MaxCredit 1000 and AccountSum 800, a sum of 300
							// gives 1000 < 1100 and is refused; a sum of 200 gives 1000 < 1000,
							// which is false, so it passes.
							if ( this.currentAccount.MaxCredit < operationSum + this.currentAccount.AccountSum )
							{
								this.MessageService.ShowWarning( CultureStrings.MaxCreditExceeded, CultureStrings.WarningCaption );
								isProcess = false;
							}
						}
						else if ( this.currentAccount.AccountSum < operationSum )
						{
							// A non-credit account may not pay out more than its AccountSum.
							this.MessageService.ShowWarning( CultureStrings.WithdrawSumIsGreaterAccountSum, CultureStrings.WarningCaption );
							isProcess = false;
						}

						// invoke withdraw
						if ( isProcess )
						{
							this.WithdrawAccount( operationSum );
						}
					}

					break;

				case MovementType.Shifting:
					// With no source account chosen, nothing happens and no message appears; the
					// form stays open.
					if ( shiftingAccount == null )
					{
						isProcess = false;
					}
					else
					{
						// User confirm
						questionMsg = String.Format( CultureStrings.IsAccountShift,
							operationSum.ToString( "F" ), shiftingAccount.CurrencyName, shiftingAccount.AccountNumber, currentAccount.AccountNumber );
						isOk = this.MessageService.ShowQuestion( questionMsg, CultureStrings.QuestionCaption );

						// check
						if ( !isOk )
						{
							isProcess = false;
						}
						else
						{
							// The limits are checked on the source account, the one money leaves.
							// The rules match Withdraw: credit sources stay within MaxCredit,
							// other sources within their AccountSum.
							if ( shiftingAccount.AccountTypeValue == AccountTargetType.Credit )
							{
								if ( shiftingAccount.AccountSum + operationSum > shiftingAccount.MaxCredit )
								{
									this.MessageService.ShowWarning( CultureStrings.MaxCreditExceeded, CultureStrings.WarningCaption );
									isProcess = false;
								}
							}
							else if ( operationSum > shiftingAccount.AccountSum )
							{
								this.MessageService.ShowWarning( CultureStrings.NotEnoughMoney, CultureStrings.WarningCaption );
								isProcess = false;
							}

							// invoke shifting
							if ( isProcess )
							{
								this.ShiftingAccount( operationSum, shiftingAccount );
							}
						}
					}

					break;
			}

			// save status result
			if ( isProcess )
			{
				this.FormResult = FormResult.Ok;
				base.Hide();
			}
		}  
		#endregion

		#region private methods

		/// <summary>
		/// Builds an AddDocument for currentAccount stamped with the profile's SareaId and
		/// CashDeskId. It processes the document through the remote service under a wait screen,
		/// then broadcasts AccountCharged. A sum of zero or less does nothing and sends no event.
		/// </summary>
		private void ChargeAccount( Money sum )
		{
			// Built before the try so that the catch can report the error with the client and
			// account entries already in it.
			Hashtable globalEvent = new Hashtable();
			globalEvent.Add( CashDeskEventInfo.ClientInfo, currentClient );
			globalEvent.Add( CashDeskEventInfo.AccountItem, currentAccount );

			try
			{

				if ( sum > new Money( 0 ) )
				{
					AddDocument doc = new AddDocument( AccountDocSource.UserCashDesk, Guid.NewGuid(), currentAccount.AccountID, sum.DecimalAmount );
					doc.SAreaID = this.Profile.SareaId;
					doc.SystemID = this.Profile.CashDeskId;
					
					this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
						new WaitMethodInvoker( () =>
						{
							this.AccountService.ProcessDocument( doc, false );
						} ) );
							
					// The amount is added only after ProcessDocument has returned, just before the
					// success event goes out.
					globalEvent.Add( CashDeskEventInfo.AccountSum, sum);
					CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountCharged, globalEvent );
				}
			}
			catch ( Exception ex )
			{
				// Any failure in the block, including the service call, is broadcast with its
				// message and then rethrown out through ExecuteOperation.
				globalEvent.Add( CashDeskEventInfo.MessageException, ex.Message );
				CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountCharegedError, globalEvent );
				throw;
			}
		}

		/// <summary>
		/// Follows the same flow as ChargeAccount, using a SubDocument and the withdraw success and
		/// error events.
		/// </summary>
		private void WithdrawAccount( Money sum )
		{
			Hashtable globalEvent = new Hashtable();
			globalEvent.Add( CashDeskEventInfo.ClientInfo, currentClient );
			globalEvent.Add( CashDeskEventInfo.AccountItem, currentAccount );

			try
			{
				if ( sum > new Money( 0 ) )
				{
					SubDocument doc = new SubDocument( AccountDocSource.UserCashDesk, Guid.NewGuid(), currentAccount.AccountID, sum.DecimalAmount );
					doc.SAreaID = this.Profile.SareaId;
					doc.SystemID = this.Profile.CashDeskId;

					this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
						new WaitMethodInvoker( () =>
						{
							this.AccountService.ProcessDocument( doc, false );
						} ) );

					globalEvent.Add( CashDeskEventInfo.AccountSum, sum);
					CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountWithdrawed, globalEvent );
				}
			}
			catch ( Exception ex )
			{
				globalEvent.Add( CashDeskEventInfo.MessageException, ex.Message );
				CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountWithdrawedError, globalEvent );
				throw;
			}
		}

		/// <summary>
		/// Moves sum from shiftingAccount into currentAccount. Accounts in the same currency get a
		/// MoveDocument; different currencies get a ConversionDocument, which LoadClientAccounts
		/// only makes possible when conversion is allowed. The event names shiftingAccount as
		/// source, and names currentAccount as target only after success.
		/// </summary>
		private void ShiftingAccount( Money sum, Account shiftingAccount )
		{
			Hashtable globalEvent = new Hashtable();
			globalEvent.Add( CashDeskEventInfo.ClientInfo, currentClient );
			globalEvent.Add( CashDeskEventInfo.SourceAccountInfo, shiftingAccount );

			try
			{
				if ( sum > new Money( 0 ) )
				{
					MoveDocumentBase doc = null;

					if ( shiftingAccount.CurrencyID == currentAccount.CurrencyID )
					{
						doc = new MoveDocument( AccountDocSource.UserCashDesk, Guid.NewGuid(), shiftingAccount.AccountID, currentAccount.AccountID, sum.DecimalAmount );
					}
					else
					{
						doc = new ConversionDocument( AccountDocSource.UserCashDesk, Guid.NewGuid(), shiftingAccount.AccountID, currentAccount.AccountID, sum.DecimalAmount );
					}

					doc.SAreaID = this.Profile.SareaId;
					doc.SystemID = this.Profile.CashDeskId;

					this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
						new WaitMethodInvoker( () =>
						{
							this.AccountService.ProcessDocument( doc, false );
						} ) );

					globalEvent.Add( CashDeskEventInfo.TargetAccountInfo, currentAccount );
					globalEvent.Add( CashDeskEventInfo.AccountSum, sum );
					CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountShifted, globalEvent );
				}
			}
			catch ( Exception ex )
			{
				globalEvent.Add( CashDeskEventInfo.MessageException, ex.Message );
				CashDeskSys.EventCenter.SendEvent( CashDeskEvents.AccountShiftedError, globalEvent );
				throw;
			}
		}

		/// <summary>
		/// Fetches the client's accounts from the remote service and keeps only those that may
		/// serve as a Shifting source. A load error is shown and logged, using its inner exception
		/// when there is one, and is not rethrown; the method then returns an empty array.
		/// </summary>
		private Account[] LoadClientAccounts()
		{
			Account[] searchAccounts = null;

			try
			{
				this.Presenter.ShowWait( CultureStrings.ProcessingServerWait,
					new WaitMethodInvoker( () =>
					{
						searchAccounts = this.AccountService.LoadAccounts( currentClient.ClientID, true );
					} ) );

			}
			catch ( Exception ex )
			{
				if ( ex.InnerException == null )
				{
					MessageService.ShowAndLogException( ex );
				}
				else
				{
					MessageService.ShowAndLogException( ex.InnerException );
				}
			}

			if ( searchAccounts == null || searchAccounts.Length == 0 )
			{
				return new Account[0];
			}

			List<Account> accounts = new List<Account>( searchAccounts.Length );

			// When the profile has no AccumAccountTypeId, the type filter below compares against
			// -1.
			int accumAccountTypeId = -1;

			if ( Profile.AccumAccountTypeId.HasValue )
			{
				accumAccountTypeId = Profile.AccumAccountTypeId.Value;
			}

			foreach ( Account account in searchAccounts )
			{
				// Drops the receiving account itself, cashless current accounts, and accounts of
				// the profile's accumulation type.
				if ( account.AccountID == currentAccount.AccountID ||
					account.AccountKindValue == AccountKind.CashlessCurrent ||
					account.AccountTypeID == accumAccountTypeId )
				{
					continue;
				}

				// Accounts in another currency are kept only when the profile allows conversion.
				if ( !IsCurrencyConvertationAccessible && currentAccount.CurrencyID != account.CurrencyID )
				{
					continue;
				}

				accounts.Add( account );
			}

			return accounts.ToArray();
		}

		/// <summary>
		/// Reads a boolean profile parameter whose CashPvg key is the value right after PvgAccount.
		/// </summary>
		private bool IsCurrencyConvertationAccessible
		{
			get { return Profile.Parameters[ ( CashPvg )( ( int )CashPvg.PvgAccount + 1 ) ]; }
		}

		/// <summary>
		/// Created on first use and then reused. The socket timeout is 5 unless the profile sets
		/// PvgSocketTimout; the server URL comes from ProcServerUrl.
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
		#endregion

	}
}
