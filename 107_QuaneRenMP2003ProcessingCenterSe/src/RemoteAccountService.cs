/*
 * Exposes the account service to .NET Remoting. As a MarshalByRefObject, the class is reached by
 * remote callers through a proxy, and its methods run in the process that hosts it. Each member
 * forwards its arguments unchanged to the AccountService.Instance singleton and returns that
 * result, adding no checks or logic of its own. All instances therefore share one account service
 * and its state.
 */
using System;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCenter.Service {

	/// <summary>
	/// Обеспечивает доступ к сервису учета
	/// через ".NET Remoting", для случаев,
	/// когда Processing.Client работает в
	/// dual режиме
	/// </summary>
	public sealed class RemoteAccountService 
		: MarshalByRefObject, IAccountService {

		#region IAccountService Members

		/// <summary>
		/// The answer comes from the singleton; when ProcessingRoot has started it, AccountService
		/// was given IsRoot, which is always true there.
		/// </summary>
		public bool GetIsRootProcessing() {
			return AccountService.Instance.GetIsRootProcessing();
		}

		/// <summary>
		/// isPrimary is passed through as given; how a document is posted is decided entirely by
		/// AccountService.
		/// </summary>
		public void ProcessDocument(AccountDocument document, bool isPrimary) {
			AccountService.Instance.ProcessDocument(document, isPrimary);
		}

		public Guid OpenAccount(int accountTypeID, int currencyID, 
			int clientID, string comment, bool isBlocked) {
			
			return AccountService.Instance
				.OpenAccount(accountTypeID, currencyID, clientID, comment, isBlocked);
		}

		public Guid OpenCreditAccount(int accountTypeID, int currencyID, int clientID,
			decimal maxCredit, string comment, bool isBlocked) {
			
			return AccountService.Instance
				.OpenCreditAccount(accountTypeID, currencyID, clientID, 
				maxCredit, comment, isBlocked);
		}

		/// <summary>
		/// checkIsZeroSum is forwarded unchanged; whether closing a non-zero account fails depends
		/// on AccountService.
		/// </summary>
		public void CloseAccount(Guid accountID, bool checkIsZeroSum) {
			AccountService.Instance.CloseAccount(accountID, checkIsZeroSum);
		}

		public void SetMaxCredit(Guid accountID, decimal sum) {
			AccountService.Instance.SetMaxCredit(accountID, sum);
		}

		public void LockAccount(Guid accountID) {
			AccountService.Instance.LockAccount(accountID);
		}

		public void UnlockAccount(Guid accountID) {
			AccountService.Instance.UnlockAccount(accountID);
		}

		public Account GetAccountData(Guid accountID) {
			return AccountService.Instance.GetAccountData(accountID);
		}

		public Account[] LoadAccounts(int clientID, bool onlyUnlocked) {
			return AccountService.Instance.LoadAccounts(clientID, onlyUnlocked);
		}

		/// <summary>
		/// This overload looks accounts up by card code and payment scheme rather than client ID;
		/// onlyUnlocked is forwarded as given.
		/// </summary>
		public Account[] LoadAccounts(string dcardCode, int paymentSchemeID,
			bool onlyUnlocked) {

			return AccountService.Instance
				.LoadAccounts(dcardCode, paymentSchemeID, onlyUnlocked);
		}

		public Guid[] GetAccountDocID(int clientId, int accountType,
			int currencyId) {

			return AccountService.Instance
				.GetAccountDocID(clientId, accountType, currencyId);
		}

		/// <summary>
		/// This overload narrows the lookup to dateBegin..dateEnd; how the bounds are treated is
		/// left to AccountService.
		/// </summary>
		public Guid[] GetAccountDocID(int clientId, int accountType,
			int currencyId, DateTime dateBegin, DateTime dateEnd) {

			return AccountService.Instance
				.GetAccountDocID(clientId, accountType, currencyId, 
					dateBegin, dateEnd);
		}

		/// <summary>
		/// The debit and credit totals are filled by the singleton and passed straight back through
		/// the out parameters. The three overloads below add a date range, a document type, or
		/// both.
		/// </summary>
		public void GetAccountSum(int clientId, int accountType, int currencyId, 
			out Money debit, out Money credit) {

			AccountService.Instance
				.GetAccountSum(clientId, accountType, currencyId, out debit, out credit);
		}

		public void GetAccountSum(int clientId, int accountTypeID, int currencyId, 
			DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit) {

			AccountService.Instance
				.GetAccountSum(clientId, accountTypeID, currencyId, 
					dateFrom, dateTo, out debit, out credit);
		}

		public void GetAccountSum(int clientId, int accountTypeID, int currencyId, int docType, 
			out Money debit, out Money credit) {

			AccountService.Instance
				.GetAccountSum(clientId, accountTypeID, currencyId, docType, 
					out debit, out credit);
		}

		public void GetAccountSum(int clientId, int accountTypeID, int currencyId, int docType, 
			DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit) {

			AccountService.Instance
				.GetAccountSum(clientId, accountTypeID, currencyId, docType, 
					dateFrom, dateTo, out debit, out credit);
		}

		/// <summary>
		/// Returns the client IDs found by AccountService for the account comment; isLocal is
		/// forwarded as given.
		/// </summary>
		public int[] FindClient(string accountComment, bool isLocal) {
			return AccountService.Instance.FindClient(accountComment, isLocal);
		}

		/// <summary>
		/// The Currency returned comes from AccountService with no caching here, so each call
		/// reaches the singleton.
		/// </summary>
		public Currency LoadCurrency(int currencyID) {
			return AccountService.Instance.LoadCurrency(currencyID);
		}

		#endregion
	}
}
