/*
 * Implements IAccountService on the client side by forwarding every call to a remote object
 * reached through .NET Remoting over TCP, with a time limit on each call. Each public method first
 * runs RefreshConnection, which builds the remote proxy lazily and reuses it while isConnected
 * stays true. The method then wraps the remote method in a private delegate, starts it with
 * BeginInvoke, waits for it in SleepComplete, and collects the result or out values with
 * EndInvoke. Socket and remoting failures are logged and rethrown as ProcessingException. Timeouts
 * are logged and rethrown unchanged. All three kinds clear isConnected, so the next call rebuilds
 * the proxy.
 */
using System;
using System.Runtime.Remoting;
using System.Net.Sockets;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Accountint business logic
	/// </summary>
	internal sealed class AccountServiceProxy : IAccountService
	{
		#region Fields

		private string serverLocation;

		/// <summary>
		/// Wait limit in milliseconds, converted once from the seconds passed to the constructor.
		/// SleepComplete uses it for every call.
		/// </summary>
		private int timeout;

		/// <summary>
		/// Becomes true only after RefreshConnection has assigned remoteService. Socket, remoting
		/// and timeout failures reset it to false so the proxy is rebuilt on the next call. Any
		/// other exception leaves it unchanged.
		/// </summary>
		private bool isConnected;

		/// <summary>
		/// Remoting proxy returned by Activator.GetObject. It stays null until the first
		/// RefreshConnection, and is replaced only when isConnected is false.
		/// </summary>
		private IAccountService remoteService;

		#endregion

		#region Constructors

		/// <summary>
		/// Nothing connects here; the first public call creates the proxy. The timeout argument is
		/// in seconds: 30 becomes 30000 ms. Because WaitOne rejects negative values other than -1,
		/// an argument of -1 gives -1000 and every call then fails in SleepComplete. An argument of
		/// 0 makes the wait return at once.
		/// </summary>
		public AccountServiceProxy(string serverLocation, int timeout)
		{
			this.serverLocation = serverLocation;
			// Integer multiplication. Any value above 2147483 seconds exceeds the int range.
			this.timeout = timeout * 1000;
		}

		#endregion


		#region IAccountService Members
		/// <summary>
		/// Shows the pattern every method below repeats: reconnect if needed, start the remote call
		/// on a delegate, wait with a bound, then end the call or throw a timeout.
		/// </summary>
		public bool GetIsRootProcessing()
		{

			try
			{
				// Must come before the delegate is created, because remoteService is null until
				// RefreshConnection assigns it. A ProcessingException thrown from here matches
				// none of the specific catches, so the general catch logs it and rethrows it.
				RefreshConnection();

				IAsyncResult iar = null;
				// Binding the remote method to a delegate lets BeginInvoke run it on a pool
				// thread, so this thread can wait for a limited time instead of blocking on the
				// network.
				GetIsRootProcessingHandler dlgt = new GetIsRootProcessingHandler(remoteService.GetIsRootProcessing);
				iar = dlgt.BeginInvoke(null, null);
				// A timed-out call is not cancelled. It may still finish on the server after the
				// TimeoutException has reached the caller, and its EndInvoke is never called.
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);

				// EndInvoke returns the remote result, or rethrows on this thread any exception
				// the remote call raised, so that exception reaches the catches below.
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				// A socket error means the channel is unusable. Clearing the flag makes the next
				// call build a new proxy, and the error is rethrown wrapped with the
				// connection-failure code.
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				// Remoting errors get the same treatment and the same error code as socket errors,
				// so callers cannot tell the two apart except by the inner exception.
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				// A timeout also marks the connection stale. It is rethrown as TimeoutException,
				// not wrapped, so callers must catch it separately from ProcessingException.
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				// Other exceptions, such as errors raised by the server's own logic, keep
				// isConnected as it is, because the channel itself worked.
				Log.Write(ex, null);
				throw;
			}
		}


		/// <summary>
		/// Same pattern with no return value. EndInvoke is still needed here so that a failure on
		/// the server reaches the caller.
		/// </summary>
		public void ProcessDocument(AccountDocument document, bool isPrimary)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				ProcessDocumentHandler dlgt = new ProcessDocumentHandler(remoteService.ProcessDocument);
				iar = dlgt.BeginInvoke(document, isPrimary, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Returns the Guid produced by the remote OpenAccount. Wrapping and timeouts behave
		/// exactly as in GetIsRootProcessing.
		/// </summary>
		public Guid OpenAccount(int accountTypeID, int currencyID, int clientID, string comment, bool isBlocked)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				OpenAccountHandler dlgt = new OpenAccountHandler(remoteService.OpenAccount);
				iar = dlgt.BeginInvoke(accountTypeID, currencyID, clientID, comment, isBlocked, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// The credit variant passes maxCredit in its own position. The OpenCreditAccountHandler
		/// parameter order must match IAccountService.OpenCreditAccount.
		/// </summary>
		public Guid OpenCreditAccount(int accountTypeID, int currencyID,
			int clientID, decimal maxCredit, string comment, bool isBlocked)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				OpenCreditAccountHandler dlgt = new OpenCreditAccountHandler(remoteService.OpenCreditAccount);
				iar = dlgt.BeginInvoke(accountTypeID, currencyID, clientID, maxCredit, comment, isBlocked, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// checkIsZeroSum is passed through unchanged; any check it asks for runs on the remote
		/// side.
		/// </summary>
		public void CloseAccount(Guid accountID, bool checkIsZeroSum)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				CloseAccountHandler dlgt = new CloseAccountHandler(remoteService.CloseAccount);
				iar = dlgt.BeginInvoke(accountID, checkIsZeroSum, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Forwards the new credit limit for one account. The decimal sum is sent exactly as given.
		/// </summary>
		public void SetMaxCredit(Guid accountID, decimal sum)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				SetMaxCreditHandler dlgt = new SetMaxCreditHandler(remoteService.SetMaxCredit);
				iar = dlgt.BeginInvoke(accountID, sum, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Lock and Unlock use separate delegate types with identical signatures, each bound to its
		/// own remote method.
		/// </summary>
		public void LockAccount(Guid accountID)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				LockAccountHandler dlgt = new LockAccountHandler(remoteService.LockAccount);
				iar = dlgt.BeginInvoke(accountID, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		public void UnlockAccount(Guid accountID)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				UnlockAccountHandler dlgt = new UnlockAccountHandler(remoteService.UnlockAccount);
				iar = dlgt.BeginInvoke(accountID, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Returns whatever Account the remote side yields. This proxy does no null check.
		/// </summary>
		public Account GetAccountData(Guid accountID)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountDataHandler dlgt = new GetAccountDataHandler(remoteService.GetAccountData);
				iar = dlgt.BeginInvoke(accountID, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// The delegate type selects the (int, bool) overload of the remote LoadAccounts. Because
		/// the method group is overloaded, the delegate signature is what decides which overload is
		/// bound.
		/// </summary>
		public Account[] LoadAccounts(int clientID, bool onlyUnlocked)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				LoadAccountsHandler dlgt = new LoadAccountsHandler(remoteService.LoadAccounts);
				iar = dlgt.BeginInvoke(clientID, onlyUnlocked, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// LoadAccountsByPaymentSchemeHandler binds the (string, int, bool) overload of
		/// LoadAccounts on the same remote object.
		/// </summary>
		public Account[] LoadAccounts(string dcardCode, int paymentSchemeID, bool onlyUnlocked)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				// Binding remoteService.LoadAccounts to this delegate type picks the
				// three-argument overload. Using LoadAccountsHandler here would bind the other
				// one.
				LoadAccountsByPaymentSchemeHandler dlgt = new LoadAccountsByPaymentSchemeHandler(remoteService.LoadAccounts);
				iar = dlgt.BeginInvoke(dcardCode, paymentSchemeID, onlyUnlocked, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Returns the remote Guid array unchanged, and the date-range overload below works the
		/// same way. Each has its own delegate so the right remote overload is bound.
		/// </summary>
		public Guid[] GetAccountDocID(int clientId, int accountTypeID, int currencyId)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountDocIDHandler dlgt = new GetAccountDocIDHandler(remoteService.GetAccountDocID);
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		public Guid[] GetAccountDocID(int clientId, int accountTypeID, int currencyId, DateTime dateFrom, DateTime dateTo)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				// The DateTime pair makes this delegate bind the five-argument overload of
				// GetAccountDocID.
				GetAccountDocIDByDateHandler dlgt = new GetAccountDocIDByDateHandler(remoteService.GetAccountDocID);
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, dateFrom, dateTo, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Out parameters pass through the delegate: BeginInvoke takes them so the call compiles,
		/// but only the EndInvoke below supplies the remote outputs. If the call times out or
		/// fails, the method throws and the caller gets no values.
		/// </summary>
		public void GetAccountSum(int clientId, int accountTypeID, int currencyId,
			out Money debit, out Money credit)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountSumHandler dlgt = new GetAccountSumHandler(remoteService.GetAccountSum);
				// The out arguments here satisfy the generated BeginInvoke signature. Their
				// meaningful values arrive only with EndInvoke.
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, out debit, out credit, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				// For delegates with out parameters, EndInvoke takes those out arguments before
				// the IAsyncResult and fills them from the finished call.
				dlgt.EndInvoke(out debit, out credit, iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Date-range overload of the sum query. GetAccountSumByDateHandler puts dateFrom and
		/// dateTo before the out pair, matching the remote overload it binds.
		/// </summary>
		public void GetAccountSum(int clientId, int accountTypeID, int currencyId,
			DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountSumByDateHandler dlgt = new GetAccountSumByDateHandler(remoteService.GetAccountSum);
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, dateFrom, dateTo, out debit, out credit, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(out debit, out credit, iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Filters by docType. Its delegate places the int docType after currencyId, which is what
		/// tells it apart from the date overload when binding.
		/// </summary>
		public void GetAccountSum(int clientId, int accountTypeID, int currencyId,
			int docType, out Money debit, out Money credit)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountSumByDocTypeHandler dlgt = new GetAccountSumByDocTypeHandler(remoteService.GetAccountSum);
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, docType, out debit, out credit, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(out debit, out credit, iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// The most specific overload, combining docType and the date range. All four GetAccountSum
		/// variants share the out-parameter handling described above.
		/// </summary>
		public void GetAccountSum(int clientId, int accountTypeID, int currencyId, int docType,
			DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				GetAccountSumByDocTypeAndDateHandler dlgt = new GetAccountSumByDocTypeAndDateHandler(remoteService.GetAccountSum);
				iar = dlgt.BeginInvoke(clientId, accountTypeID, currencyId, docType, dateFrom, dateTo, out debit, out credit, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				dlgt.EndInvoke(out debit, out credit, iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Returns the remote int array unchanged, with no filtering or checks in this proxy.
		/// </summary>
		public int[] FindClient(string accountComment, bool isLocal)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				FindClientHandler dlgt = new FindClientHandler(remoteService.FindClient);
				iar = dlgt.BeginInvoke(accountComment, isLocal, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}

		/// <summary>
		/// Last forwarded member. Its delegate parameter is named currencyId while the public
		/// method uses currencyID, which does not affect binding.
		/// </summary>
		public Currency LoadCurrency(int currencyID)
		{
			try
			{
				RefreshConnection();

				IAsyncResult iar = null;
				LoadCurrencyHandler dlgt = new LoadCurrencyHandler(remoteService.LoadCurrency);
				iar = dlgt.BeginInvoke(currencyID, null, null);
				if (!SleepComplete(iar))
					throw new TimeoutException(CultureStrings.RemoteCallTimeout);
				return dlgt.EndInvoke(iar);
			}
			catch (SocketException se)
			{
				isConnected = false;
				Log.Write(se, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, se);
			}
			catch (RemotingException re)
			{
				isConnected = false;
				Log.Write(re, null);
				throw new ProcessingException(CultureStrings.RemoteCallFailed, (int)ProcessingError.ProcessingConnectionFailure, re);
			}
			catch (TimeoutException te)
			{
				isConnected = false;
				Log.Write(te, Log.MessageType.Error);
				throw;
			}
			catch (Exception ex)
			{
				Log.Write(ex, null);
				throw;
			}
		}
		#endregion

		/// <summary>
		/// Waits at most timeout milliseconds, then reports completion from IsCompleted, not from
		/// WaitOne's return value. Example: with a 5000 ms limit, a call that finishes at 3000 ms
		/// returns true. One still running at 5000 ms returns false, unless it completes between
		/// the end of the wait and the IsCompleted read.
		/// </summary>
		private bool SleepComplete(IAsyncResult asyncResult)
		{
			// The false argument means the wait does not exit the synchronization context first.
			// The boolean result is ignored because IsCompleted is checked next.
			asyncResult.AsyncWaitHandle.WaitOne(this.timeout, false);
			return asyncResult.IsCompleted;
		}

		/// <summary>
		/// Rebuilds the proxy only when isConnected is false, so a healthy connection is reused
		/// across calls. It is called inside each method's try block, so its ProcessingException is
		/// logged by the general catch there.
		/// </summary>
		private void RefreshConnection()
		{
			if (isConnected) return;

			try
			{
				string serviceLocation = String.Format("tcp://{0}/{1}", serverLocation, ServiceConst.RemoteAccountServiceName);
				// The cast to IAccountService lets the methods above call the remote object like a
				// local one.
				remoteService = (IAccountService)Activator.GetObject(typeof(IAccountService), serviceLocation);
				// Set only after GetObject returned without throwing. If it throws, remoteService
				// keeps its earlier value and the flag stays false.
				isConnected = true;
			}
			catch (SocketException se)
			{
				// Failures here get RefreshConnectionError, a different code from the
				// ProcessingConnectionFailure that the per-call catches use.
				throw new ProcessingException(CultureStrings.RefreshConnectionFailed, (int)ProcessingError.RefreshConnectionError, se);
			}
			catch (RemotingException re)
			{
				throw new ProcessingException(CultureStrings.RefreshConnectionFailed, (int)ProcessingError.RefreshConnectionError, re);
			}
		}

		/// <summary>
		/// Private delegate types, one per IAccountService method or overload, whose
		/// compiler-generated BeginInvoke and EndInvoke provide the timed asynchronous call. Each
		/// must keep the exact parameter list of the remote member it binds to.
		/// </summary>
		delegate bool GetIsRootProcessingHandler();
		delegate void ProcessDocumentHandler(AccountDocument document,
            bool isPrimary);
		delegate Guid OpenAccountHandler(int accountTypeID, int currencyID,
            int clientID, string comment, bool isBlocked);
		delegate Guid OpenCreditAccountHandler(int accountTypeID, int currencyID,
            int clientID, decimal maxcredit, string comment, bool isBlocked);
		delegate void CloseAccountHandler(Guid accountID, bool checkIsZeroSum);
		delegate void SetMaxCreditHandler(Guid accountID, decimal sum);
		delegate void LockAccountHandler(Guid accountID);
		delegate void UnlockAccountHandler(Guid accountID);
		delegate Account GetAccountDataHandler(Guid accountID);
		delegate Account[] LoadAccountsHandler(int clientID, bool onlyUnlocked);
		delegate Account[] LoadAccountsByPaymentSchemeHandler(string dcardCode,
			int paymentSchemeID, bool onlyUnlocked);
		delegate Guid[] GetAccountDocIDHandler(int clientId,
            int accountTypeID, int currencyId);
		delegate Guid[] GetAccountDocIDByDateHandler(int clientId,
            int accountTypeID, int currencyId, DateTime dateFrom, DateTime dateTo);
		/// <summary>
		/// The delegates with out parameters give EndInvoke a signature that takes the out pair
		/// before the IAsyncResult, which the GetAccountSum methods rely on.
		/// </summary>
		delegate void GetAccountSumHandler(int clientId, int accountTypeID, int currencyId,
            out Money debit, out Money credit);
		delegate void GetAccountSumByDocTypeHandler(int clientId, int accountTypeID,
			int currencyId, int docType, out Money debit, out Money credit);
		delegate void GetAccountSumByDateHandler(int clientId, int accountTypeID, int currencyId,
			DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit);
		delegate void GetAccountSumByDocTypeAndDateHandler(int clientId, int accountTypeID, int currencyId,
            int docType, DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit);
		/// <summary>
		/// FindClientHandler and LoadCurrencyHandler complete the set, and each delegate is used by
		/// exactly one public method above.
		/// </summary>
		delegate int[] FindClientHandler(string accountComment, bool isLocal);
		delegate Currency LoadCurrencyHandler(int currencyId);

	}
}
