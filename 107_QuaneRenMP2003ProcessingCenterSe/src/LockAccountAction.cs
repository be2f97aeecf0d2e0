/*
 * Locks or unlocks one account, chosen by isLocking, after checking that the account exists, is
 * open and is not blocked. ProcessAccountAction reads the account row and refuses a non-local
 * account unless this is the root server. Then, inside a client accounts access context and a
 * transaction, it writes the lock or unlock update and commits. For a non-local account it first
 * reserves and reads an update number for the account table and passes that number into the
 * update, while a local account gets 0. Every query identifies the account by its Guid split into
 * two 64-bit halves by GuidHelper.
 */
using System;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	internal sealed class LockAccountAction : AccountAction
	{
		private Guid accountID;

		private bool isLocking;

		public LockAccountAction(Guid accountID, bool isLocking, bool isRootServer)
			: base(isRootServer)
		{
			this.accountID = accountID;
			this.isLocking = isLocking;
		}


		protected override void ProcessAccountAction(IMPDataBase dataBase)
		{
			lock (dataBase)
			{

				// Write commands go through the same database object used through
				// IMPDbCommandExecuter. The explicit cast throws InvalidCastException if the
				// object does not implement that interface.
				IMPDbCommandExecuter cmdExecuter = (IMPDbCommandExecuter)dataBase;

				DataTable dt = dataBase.GetDir(BuildGetAccountByIDQuery(), false);

				if (dt.Rows.Count == 0)
				{
					throw new ProcessingException(string.Format(CultureStrings.AccountNotFound, accountID), (int)ProcessingMessageCode.AccountNotFound);
				}

				DataRow row = dt.Rows[0];

				int clientID = Convert.ToInt32(row[SyncConst.Account.ClntID]);
				bool isLocalAccount = Convert.ToInt32(row[SyncConst.Account.IsLocal]) != 0;

				// The checks run in this order, so a non-local account on a non-root server is
				// refused before its closed and blocked flags are checked.
				if (!IsRootServer && !isLocalAccount)
				{
					throw new ProcessingException(CultureStrings.GlobalAccountOnLocalLockDenied, (int)ProcessingMessageCode.GlobalAccountOnLocalLockDenied);
				}

				if (Convert.ToInt32(row[SyncConst.Account.IsClosed]) != 0)
				{
					throw new ProcessingException(CultureStrings.AccountIsClosed, (int)ProcessingMessageCode.AccountIsClosed);
				}

				if (Convert.ToInt32(row[SyncConst.Account.IsBlocked]) != 0)
				{
					throw new ProcessingException(CultureStrings.AccountIsBlocked, (int)ProcessingMessageCode.AccountIsBlocked);
				}

				using (new ClientAccountsAccessContext(clientID))
				{
					using (TransactionContext context = new TransactionContext(dataBase))
					{
						long accountUpdateNum = 0;

						// The reservation runs before the number is read, and both run inside the
						// same transaction as the account update.
						if (!isLocalAccount)
						{
							cmdExecuter.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));

							accountUpdateNum = Convert.ToInt64(cmdExecuter.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
						}

						PrepQuery query;

						if (isLocking)
						{
							query = BuildLockAccountQuery(accountUpdateNum);
						}
						else
						{
							query = BuildUnlockAccountQuery(accountUpdateNum);
						}


						cmdExecuter.ExecuteNonQuery(query);

						// Commit is reached only when the update query did not throw.
						context.Commit();
					}
				}
			}
		}


		private PrepQuery BuildGetAccountByIDQuery()
		{
			long accountIDpt1;
			long accountIDpt2;

			GuidHelper.ToInt64(accountID, out accountIDpt1, out accountIDpt2);

			PrepQuery query = AccountQueryBuilder.GetAccountByIDQuery();

			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountIDpt1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountIDpt2;

			return query;
		}

		private PrepQuery BuildLockAccountQuery(long accountUpdateNum)
		{
			long accountIDpt1;
			long accountIDpt2;

			GuidHelper.ToInt64(accountID, out accountIDpt1, out accountIDpt2);

			PrepQuery query = AccountQueryBuilder.LockAccountQuery();
			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountIDpt1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountIDpt2;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = accountUpdateNum;
			return query;
		}

		private PrepQuery BuildUnlockAccountQuery(long accountUpdateNum)
		{
			long accountIDpt1;
			long accountIDpt2;

			GuidHelper.ToInt64(accountID, out accountIDpt1, out accountIDpt2);

			PrepQuery query = AccountQueryBuilder.UnlockAccountQuery();
			query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountIDpt1;
			query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountIDpt2;
			query.Parameters[SyncConst.UpdateNumField].ParamValue = accountUpdateNum;
			return query;
		}

	}
}
