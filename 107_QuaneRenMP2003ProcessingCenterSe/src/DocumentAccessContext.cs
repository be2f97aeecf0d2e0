/*
 * Scoped locks for account documents and client accounts. Each context acquires its lock in the
 * constructor and throws TimeoutException if the lock is not granted within
 * Timeout.LockWaitTimeout. It releases the lock in Dispose, so it belongs in a using block.
 * ClientAccountsAccessManager is the lazily created single instance that grants the per-client
 * locks.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using QuaneRen.Globals;

	internal sealed class DocumentAccessContext : IDisposable
	{
		private Guid? accountID;

		public DocumentAccessContext(Guid accountID)
		{
			if (!DocumentAccessManager.Instance.TryLock(accountID, Timeout.LockWaitTimeout))
				throw new TimeoutException(CultureStrings.ObjectSyncTimeout);

			this.accountID = accountID;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (accountID.HasValue)
				DocumentAccessManager.Instance.Release(accountID.Value);

			// Clearing the field makes a second Dispose call a no-op.
			accountID = null;
		}

		#endregion
	}

	internal sealed class ClientAccountsAccessContext : IDisposable
	{
		private int[] clientIDList;

		public ClientAccountsAccessContext(int clientID)
		{
			if (!ClientAccountsAccessManager.Instance.TryLock(clientID, Timeout.LockWaitTimeout))
				throw new TimeoutException(CultureStrings.ObjectSyncTimeout);

			clientIDList = new int[] { clientID };
		}

		public ClientAccountsAccessContext(int[] clientIDList)
		{
			// An empty list is rejected before any lock is requested.
			if (clientIDList.Length == 0)
				throw new ArgumentOutOfRangeException("clientIDList length is zero");

			// All client IDs go to the manager in one call and are released together in Dispose.
			if (!ClientAccountsAccessManager.Instance.TryLock(clientIDList, Timeout.LockWaitTimeout))
				throw new TimeoutException(CultureStrings.ObjectSyncTimeout);

			this.clientIDList = clientIDList;
		}

		#region IDisposable Members

		public void Dispose()
		{
			if (clientIDList != null)
				ClientAccountsAccessManager.Instance.Release(clientIDList);

			clientIDList = null;
		}

		#endregion
	}

	internal sealed class ClientAccountsAccessManager : ObjectAccessManager<int>
	{
		private static object guard = new object();

		private static ClientAccountsAccessManager accessManager;

		private ClientAccountsAccessManager()
		{
		}

		public static ClientAccountsAccessManager Instance
		{
			get
			{
				// Creation happens inside the lock, so concurrent callers get the same instance.
				lock (guard)
				{
					if (accessManager == null)
						accessManager = new ClientAccountsAccessManager();

					return accessManager;
				}
			}
		}
	}
}
