/*
 * Sets the maximum credit of one Stock account identified by a GUID. The constructor refuses
 * negative limits. ProcessAccountAction, under a lock on the database object, loads the account
 * and checks in turn that a non-root server only touches local accounts, that the type maps to
 * Stock, that the account is neither closed nor blocked, and that its client and currency still
 * exist. Only then does it write the new limit in one transaction. The query helpers split the
 * GUID into two 64-bit halves to address the account row.
 */
using System;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    class SetMaxCreditAction : AccountAction
    {
        private Guid accountID;
        /// <summary>
        /// The new limit; never negative after construction, and zero is accepted.
        /// </summary>
        private decimal maxCredit;

        public SetMaxCreditAction(Guid accountID, decimal maxCredit, bool isRootServer) : base(isRootServer)
        {
            // Only negative limits are refused, so 0 is valid; the check runs before any database
            // access.
            if (maxCredit < 0)
            {
                throw new ProcessingException(CultureStrings.InvalidMaxCredit);
            }

            this.accountID = accountID;
            this.maxCredit = maxCredit;
        }

        protected override void ProcessAccountAction(IMPDataBase dataBase)
        {
            lock (dataBase)
            {
                IMPDbCommandExecuter cmdExec = (IMPDbCommandExecuter)dataBase;

                DataTable accountDir = dataBase.GetDir(BuildGetAccountByIDQuery(), false);
                if (accountDir.Rows.Count == 0)
                {
                    throw new ProcessingException(CultureStrings.AccountNotFound, ProcessingErrors.AccountNotFound);
                }
                DataRow accountRow = accountDir.Rows[0];
                bool accountIsLocal = Convert.ToInt32(accountRow[SyncConst.Account.IsLocal]) != 0;
                // A non-root server may change only local accounts; a global account there is
                // refused before the type and status checks.
                if (!IsRootServer && !accountIsLocal)
                {
                    throw new ProcessingException(CultureStrings.GlobalAccountOnLocalSetMaxCreditDenied, ProcessingErrors.GlobalAccountOnLocalSetMaxCreditDenied);
                }
                int accountTypeID = Convert.ToInt32(accountDir.Rows[0][SyncConst.Account.AccountTypeID]);
                DataTable typeDir = dataBase.GetDir(BuildAccountTypeQuery(accountTypeID), false);
                if (typeDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.AccountTypeNotFound, accountTypeID), ProcessingErrors.AccountTypeNotFound);
                }
                // Only accounts whose type value maps to AccountTargetType.Stock may have their
                // limit set here; any other type is refused.
                if (TypeConverter.ToAccountType(Convert.ToInt32(typeDir.Rows[0][SyncConst.AccountType.AccountTypeValue])) != AccountTargetType.Stock)
                {
                    throw new ProcessingException(String.Format(CultureStrings.NonCreditAccountSetMaxCreditDenied, accountTypeID), ProcessingErrors.NonCreditAccountSetMaxCreditDenied);
                }
                // The closed and blocked flags are each refused when non-zero.
                if (Convert.ToInt32(accountRow[SyncConst.Account.IsClosed]) != 0)
                {
                    throw new ProcessingException(CultureStrings.AccountIsClosed, ProcessingErrors.AccountIsClosed);
                }
                if (Convert.ToInt32(accountRow[SyncConst.Account.IsBlocked]) != 0)
                {
                    throw new ProcessingException(CultureStrings.AccountIsBlocked, ProcessingErrors.AccountIsBlocked);
                }
                int clientID = Convert.ToInt32(accountDir.Rows[0][SyncConst.Account.ClntID]);
                // Null and DBNull both count as not found, for the client here and for the
                // currency below.
                object tmpObj = cmdExec.GetScalar(BuildIsClientAliveQuery(clientID));
                if (tmpObj == null || tmpObj is DBNull)
                {
                    throw new ProcessingException(String.Format(CultureStrings.AccountClientNotFound, clientID), ProcessingErrors.ClientNotFound);
                }
                int currencyID = Convert.ToInt32(accountDir.Rows[0][SyncConst.Account.CurrencyID]);
                tmpObj = cmdExec.GetScalar(BuildIsCurrencyAliveQuery(currencyID));
                if (tmpObj == null || tmpObj is DBNull)
                {
                    throw new ProcessingException(String.Format(CultureStrings.CurrencyNotFound, currencyID), ProcessingErrors.CurrencyNotFound);
                }

                using (ClientAccountsAccessContext clientAccountContext = new
                        ClientAccountsAccessContext(clientID))
                {
                    using (TransactionContext trans = new TransactionContext(dataBase))
                    {
                        long updateNum = 0;
                        // A global account reaching this point must be on the root server, since
                        // the earlier check refuses it elsewhere, so an update number is reserved
                        // for it. Local accounts pass 0.
                        if (!accountIsLocal)
                        {
                            cmdExec.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
                            updateNum = Convert.ToInt64(cmdExec.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
                        }

                        // The update-number reservation and the limit update commit together.
                        cmdExec.ExecuteNonQuery(BuildSetAccountMaxCreditQuery(updateNum));
                        trans.Commit();
                    }
                }
            }
        }

        #region Queries

        /// <summary>
        /// The GUID is split the same way in BuildSetAccountMaxCreditQuery, so the read and the
        /// update address the same row.
        /// </summary>
        private PrepQuery BuildGetAccountByIDQuery()
        {
            long accountIntID1 = 0;
            long accountIntID2 = 0;
            GuidHelper.ToInt64(accountID, ref accountIntID1, ref accountIntID2);

            PrepQuery query = AccountQueryBuilder.GetAccountByIDQuery();
            query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountIntID1;
            query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountIntID2;
            return query;
        }

        private static PrepQuery BuildIsCurrencyAliveQuery(int currencyID)
        {
            PrepQuery query = AccountQueryBuilder.GetIsCurrencyAliveQuery();
            query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = currencyID;
            return query;
        }

        private PrepQuery BuildIsClientAliveQuery(int clientID)
        {
            PrepQuery query = ClientQueryBuilder.GetIsClientAliveQuery();
            query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
            return query;
        }

        private PrepQuery BuildAccountTypeQuery(int accountTypeID)
        {
            PrepQuery query = AccountQueryBuilder.GetAccountTypeDataQuery();
            query.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accountTypeID;
            return query;
        }

        private PrepQuery BuildSetAccountMaxCreditQuery(long updateNum)
        {
            long accountIntID1 = 0;
            long accountIntID2 = 0;
            GuidHelper.ToInt64(accountID, ref accountIntID1, ref accountIntID2);

            PrepQuery query = AccountQueryBuilder.SetAccountMaxCreditQuery();
            query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountIntID1;
            query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountIntID2;
            query.Parameters[SyncConst.Account.MaxCredit].ParamValue = maxCredit;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
            return query;
        }

        #endregion
    }
}
