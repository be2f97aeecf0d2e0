using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Represents actions to accounts.
	/// </summary>
	internal abstract class AccountAction
	{
		/// <summary>
		/// Inherited classes can override this mwthod to generate additional queries in the transaction.
		/// </summary>
		/// <param name="dataBase">Transaction object.</param>
		protected abstract void ProcessAccountAction(IMPDataBase dataBase);

		/// <summary>
		/// Execute account action.
		/// </summary>
		/// <param name="dataBase">Transaction object.</param>
		public void ProcessAccount(IMPDataBase dataBase)
		{
			// Timing is taken with DateTime.Now, so a change to the system clock during the action
			// skews the measured time.
			DateTime startTime = DateTime.Now;
			try
			{
				ProcessAccountAction(dataBase);
			}
			finally
			{
				// Set in finally, so the time is recorded even when the action throws.
				processingTime = DateTime.Now - 
					startTime;
			}
		}

		/// <summary>
		/// Returns the action execution time.
		/// </summary>
		public TimeSpan? ProcessingTime
		{
			// Null until ProcessAccount has run once. After that it holds the duration of the most
			// recent run.
			get { return processingTime; }
		}

		protected bool IsRootServer
		{
			get 
			{
				return isRootServer;
			}
		}

		protected PrepQuery BuildReserveUpdateNumQuery(string dirName)
		{
			PrepQuery query = SystemQueryBuilder.GetReservePCDataSyncDirsUpdateNumQuery();
			query.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = dirName;
			return query;
		}

		protected PrepQuery BuildSelectUpdateNumQuery(string dirName)
		{
			PrepQuery query = SystemQueryBuilder.LoadPCDataSyncDirsUpdateNumQuery();
			query.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = dirName;
			return query;
		}

		/// <summary>
		/// The Guid is split into two Int64 halves because the document ID is stored in two
		/// columns, AccountDocID1 and AccountDocID2.
		/// </summary>
		protected PrepQuery BuildIsDocExistsQuery(Guid docID)
		{
			Int64 docID1, docID2;
			QuaneRen.Globals.GuidHelper.ToInt64(docID, out docID1, out docID2);

			PrepQuery query = AccountDocQueryBuilder.GetExistsAccountDocByIDQuery();
			query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docID1;
			query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docID2;

			return query;
		}

		/// <summary>
		/// Fixed at construction. Subclasses read it through IsRootServer to choose behaviour for a
		/// root or a child node.
		/// </summary>
		public AccountAction(bool isRootServer) 
		{ 
			this.isRootServer = isRootServer;
		}

		private TimeSpan? processingTime;
		private bool isRootServer;
	}
}
