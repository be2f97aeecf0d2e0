/*
 * Collects the IDs of the account documents that belong to the account identified by client,
 * account type and currency, optionally limited to a date range. ProcessAccountAction locks the
 * database object and runs the query built by BuildAccountDocIDQuery. It rebuilds a GUID from each
 * row's two 64-bit ID columns, and the new array replaces Result.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using System.Data;
	using QuaneRen.Globals;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Entities;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

	internal sealed class AccountDocIDAction : AccountLoader
	{
		private int clientID;

		private int accountTypeID;

		private int currencyID;

		private DateTime? dateFrom;

		private DateTime? dateTo;

		/// <summary>
		/// Starts as an empty array, so Result is never null, even before processing or when no
		/// document matches.
		/// </summary>
		private Guid[] result = new Guid[0];

		public AccountDocIDAction(int clientID, int accountTypeID, int currencyID,
			bool isRootServer) : base(isRootServer)
		{
			this.clientID = clientID;
			this.accountTypeID = accountTypeID;
			this.currencyID = currencyID;
		}

		/// <summary>
		/// Both dates are set together here, so a non-null dateFrom means dateTo also has a value.
		/// </summary>
		public AccountDocIDAction(int clientID, int accountTypeID, int currencyID,
			DateTime dateFrom, DateTime dateTo, bool isRootServer) :
			this(clientID, accountTypeID, currencyID, isRootServer)
		{
			this.dateFrom = dateFrom;
			this.dateTo = dateTo;
		}

		public Guid[] Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				PrepQuery query = BuildAccountDocIDQuery();
				DataTable table = dataBase.GetDir(query, false);

				Guid[] distList = new Guid[table.Rows.Count];
				for (int i = 0; i < table.Rows.Count; i++)
				{
					long ulpart = Convert.ToInt64(table.Rows[i][SyncConst.AccountDoc.AccountDocID1]);
					long ldpart = Convert.ToInt64(table.Rows[i][SyncConst.AccountDoc.AccountDocID2]);

					distList[i] = GuidHelper.ToGuid(ulpart, ldpart);
				}

				result = distList;
			}
		}

		private PrepQuery BuildAccountDocIDQuery()
		{
			PrepQuery query = null;

			// A null dateFrom selects the query without time parameters; otherwise both bounds are
			// converted with DateTimeHelper.ToLogDate before binding.
			if (dateFrom == null)
			{
				query = AccountDocQueryBuilder.GetAccountDocIDByAccountAKQuery();
			}
			else
			{
				query = AccountDocQueryBuilder.GetAccountDocIDByAccountAKAndDateQuery();
				query.Parameters["PRM_TIME_FROM"].ParamValue = DateTimeHelper.ToLogDate(dateFrom.Value);
				query.Parameters["PRM_TIME_TO"].ParamValue = DateTimeHelper.ToLogDate(dateTo.Value);
			}

			query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
			query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
			query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;

			return query;
		}
	}
}
