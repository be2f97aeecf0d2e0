/*
 * Loads a client's open accounts, or only its open and unlocked ones, and exposes them through
 * Result. The ProcessAccountAction override picks one of two prepared queries by onlyUnlocked,
 * binds the client ID into it and runs it while holding a lock on the database object. Each
 * returned row goes through ConvertAndCheckAccount, and any row it turns into null is left out.
 */
using System.Collections.Generic;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal sealed class LoadAccountsAction : AccountLoader
	{
		private int clientID;
		private bool onlyUnlocked;

		/// <summary>
		/// Starts as an empty array, so Result is not null when the query finds no rows and
		/// ProcessAccountAction returns before assigning it.
		/// </summary>
		private Account[] result = new Account[0];

		public LoadAccountsAction(int clientID, bool onlyUnlocked, bool isRootServer)
			: base(isRootServer)
		{
			this.clientID = clientID;
			this.onlyUnlocked = onlyUnlocked;
		}

		public Account[] Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				DataTable dt;

				if (onlyUnlocked)
				{
					dt = dataBase.GetDir(BuildLoadOpenedUnlockedAccountsQuery(), false);
				}
				else
				{
					dt = dataBase.GetDir(BuildLoadOpenedAccountsQuery(), false);
				}

				if (dt.Rows.Count == 0)
				{
					return;
				}

				List<Account> list = new List<Account>();

				foreach (DataRow row in dt.Rows)
				{
					// ConvertAndCheckAccount returns null for rows it rejects, so Result can hold
					// fewer accounts than the query returned.
					Account account = ConvertAndCheckAccount(dataBase, row);

					if (account != null)
					{
						list.Add(account);
					}
				}

				result = list.ToArray();
			}
		}


		private PrepQuery BuildLoadOpenedAccountsQuery()
		{
			PrepQuery query = AccountQueryBuilder.BuildOpenedAccountsByClientIDQuery();

			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;

			return query;
		}

		private PrepQuery BuildLoadOpenedUnlockedAccountsQuery()
		{
			PrepQuery query = AccountQueryBuilder.BuildOpenedUnlockedAccountsByClientIDQuery();

			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;

			return query;
		}
	}
}
