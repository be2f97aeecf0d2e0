/*
 * Finds the IDs of clients that own accounts matching a comment and a local flag, keeping only
 * clients that the alive check confirms. ProcessAccountAction locks the database object and runs
 * the account query. It then reuses one alive-check query for each returned client.
 */
using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal class FindClientByCommentAction : AccountAction
	{
		private string accountComment;

		private bool isLocal;

		/// <summary>
		/// Results accumulate across calls; the list is cleared only after a failure, not before a
		/// run.
		/// </summary>
		private System.Collections.Generic.List<int> result = new System.Collections.Generic.List<int>();

		public FindClientByCommentAction(string accountComment, bool isLocal, bool isRootServer) : base(isRootServer)
		{
			this.accountComment = accountComment;
			this.isLocal = isLocal;
		}

		public int[] Result
		{
			// Returns a copy as an array, so callers cannot change the list.
			get { return result.ToArray(); }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				try
				{
					DataTable table = dataBase.GetDir(BuildFindAccountClientQuery(), false);

					if (table.Rows.Count == 0)
						return;

					PrepQuery isClientAliveQuery = ClientQueryBuilder.GetIsClientAliveQuery();
					IMPDbCommandExecuter dbCommand = (IMPDbCommandExecuter)dataBase;

					foreach(DataRow row in table.Rows)
					{
						int clientID = Convert.ToInt32(row[SyncConst.Account.ClntID]);

						isClientAliveQuery.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;

						object aliveObject = dbCommand.GetScalar(isClientAliveQuery);
						// Clients whose alive check returns null or DBNull are skipped; a client
						// that appears on several rows is added once per row.
						if (aliveObject == null || aliveObject is DBNull)
							continue;

						result.Add(clientID);
					}
				}
				catch (Exception exc)
				{
					QuaneRen.Globals.Log.Write(exc, null);
					result.Clear();

					throw;
				}
			}
		}

		private PrepQuery BuildFindAccountClientQuery()
		{
			PrepQuery query = AccountQueryBuilder.GetAccountClientByCommentQuery(accountComment);
			query.Parameters[SyncConst.Account.IsLocal].ParamValue = (isLocal ? 1 : 0);
			return query;
		}
	}
}
