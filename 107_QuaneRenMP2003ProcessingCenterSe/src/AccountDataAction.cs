/*
 * Looks up one account by its GUID and turns the matching row into a checked Account. The
 * constructor stores the ID, and ProcessAccountAction runs with the database object locked. It
 * builds the lookup, takes the first returned row and passes it to the inherited
 * ConvertAndCheckAccount, whose outcome Result exposes.
 */
namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	using System;
	using System.Data;
	using QuaneRen.Globals;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Entities;
	using QuaneRen.MP2003.Globals;

	internal sealed class AccountDataAction : AccountLoader
	{
		private Guid accountID;

		private Account result;

		public AccountDataAction(Guid accountID, bool isRootServer) : base(isRootServer)
		{
			this.accountID = accountID;
		}

		public Account Result
		{
			get { return result; }
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{
				DataTable table = dataBase.GetDir(BuildGetAccountByIDQuery(), false);
				// With no row, Result stays null.
				if (table.Rows.Count == 0)
					return;

				result = ConvertAndCheckAccount(dataBase, table.Rows[0]);
			}
		}

		private PrepQuery BuildGetAccountByIDQuery()
		{
			long ulpart, ldpart;
			// The query matches the ID as two 64-bit halves.
			GuidHelper.ToInt64(accountID, out ulpart, out ldpart);

			PrepQuery query = AccountQueryBuilder.GetAccountByIDQuery();

			query.Parameters[SyncConst.Account.AccountID1].ParamValue = ulpart;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = ldpart;

			return query;
		}
	}
}
