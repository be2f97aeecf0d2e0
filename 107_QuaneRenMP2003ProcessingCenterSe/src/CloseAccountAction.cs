/*
 * Closes one account identified by a Guid. The row is read under the database lock and an already
 * closed account returns without error; then the owning client is held, the row is read again, the
 * optional zero-sum rule and the root-server rule for non-local accounts are checked, and inside a
 * transaction an update number is reserved for a non-local account before the close query stores
 * the close time and that number.
 */
using System;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Класс, служащий для выполнения дейтсвий по закрытию счета паты целиком.
	/// </summary>	
	internal sealed class CloseAccountAction :	AccountAction
	{
		/// <summary>
		/// Account to close; both query builders split it into an ID pair.
		/// </summary>
		private Guid accountID;
		/// <summary>
		/// When true, an account with any nonzero AccountSum cannot be closed.
		/// </summary>
		private bool checkIsZeroSum;

		public CloseAccountAction(Guid accountID, bool checkIsZeroSum, bool isRootServer) : base (isRootServer)
		{
			this.accountID = accountID;
			this.checkIsZeroSum = checkIsZeroSum;
		}

		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			DataRow accountRow;
			lock (dataBase)
			{
				DataTable dirAccount = dataBase.GetDir(BuildGetAccountByIDQuery(), false);
				if (dirAccount.Rows.Count == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.CloseAccountNotFound, accountID), 147002);
				}
				accountRow = dirAccount.Rows[0];
				// Closing an account that is already closed is a no-op, not an error.
				if (Convert.ToInt32(accountRow[SyncConst.Account.IsClosed]) != 0)
				{
					// счет уже закрыт
					return;
				}
			}

			// The read happens under the database lock, and the row is read again once the
			// account's client is held; the sum and flags come from that second read.
			using(ClientAccountsAccessContext caac = new ClientAccountsAccessContext(Convert.ToInt32(accountRow[SyncConst.Account.ClntID])))
			{
				IMPDbCommandExecuter executer = (IMPDbCommandExecuter)dataBase;
				lock (dataBase)
				{
					DataTable dirAccount = dataBase.GetDir(BuildGetAccountByIDQuery(), false);
					if (dirAccount.Rows.Count == 0)
					{
						throw new ProcessingException(string.Format(CultureStrings.CloseAccountNotFound, accountID), 147002);
					}
					accountRow = dirAccount.Rows[0];
					if (Convert.ToInt32(accountRow[SyncConst.Account.IsClosed]) != 0)
					{
						// счет уже закрыт
						return;
					}
				}
				decimal accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);
				bool isLocalAccount = (Convert.ToInt32(accountRow[SyncConst.Account.IsLocal]) == 1);
				long docUpdateNum = 0;
				// For example a remaining sum of 0.01 with checkIsZeroSum set throws 147012; with
				// it unset the account closes with its balance.
				if(checkIsZeroSum && accountSum != Decimal.Zero)
				{
					throw new ProcessingException(string.Format(CultureStrings.ErrCloseAccountHasSum, accountID), 147012);
				}
				// A non-root server may close only local accounts.
				if (!IsRootServer && !isLocalAccount)
				{
					throw new ProcessingException(CultureStrings.GlobalAccountOnLocalCloseDenied, 147013);
				}
				lock (dataBase)
				{
					//Логично читать статус сохранения в транзакции
					using (TransactionContext txc = new TransactionContext(dataBase))
					{
						// Only a non-local account reserves and reads an update number; a local
						// one is closed with 0.
						if (!isLocalAccount)
						{
							executer.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
							docUpdateNum = Convert.ToInt64(executer.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
						}
						executer.ExecuteNonQuery(BuildCloseAccountQuery(docUpdateNum));
						txc.Commit();
					}
				}
			}
		}

		#region Queries
		private PrepQuery BuildGetAccountByIDQuery()
		{
			long accountID1 = 0, accountID2 = 0;
			GuidHelper.ToInt64(accountID, ref accountID1, ref accountID2);
			PrepQuery retVal = AccountQueryBuilder.GetAccountByIDQuery();
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			return retVal;
		}

		private PrepQuery BuildCloseAccountQuery(long updateNum)
		{
			long accountID1 = 0, accountID2 = 0;
			GuidHelper.ToInt64(accountID, ref accountID1, ref accountID2);
			PrepQuery retVal = AccountQueryBuilder.GetCloseAccountQuery();
			retVal.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
			retVal.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
			// Close time is the local clock at the moment the query is built.
			retVal.Parameters[SyncConst.Account.CloseTime].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
			retVal.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
			return retVal;
		}
		#endregion
	}
}
