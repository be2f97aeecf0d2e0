/*
 * Applies a refund under a payment scheme to one of a client's accounts and records it as an
 * account document with a single transaction row. ProcessAccountAction holds a lock on the
 * database object while it resolves, in order, the currency rate, the DCard, the client and its
 * group, the scheme items, the SArea and its firm. It throws a ProcessingException at the first
 * missing or invalid item. It then inserts the account document and hands the scheme items to
 * ProcessAccounts inside one transaction. ProcessAccounts changes the sum of the first account it
 * finds for those items. The Build* helpers fill prepared queries from the document and from
 * values found along the way.
 */
using System;
using System.Data;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// The flags passed to the base constructor are read back here as CheckedDocument and
    /// IsRootServer.
    /// </summary>
    [Serializable]
    sealed class SchemeRefundAccountAction : DocumentAction
    {
        /// <summary>
        /// Supplies every identifier and sum the queries below use; set once in the constructor.
        /// </summary>
        private SchemeRefundDocument document;

        /// <summary>
        /// checkedDocument decides whether ProcessAccountAction writes unconditionally (true) or
        /// only when the document ID is not yet stored (false). isRootServer decides how global
        /// accounts are updated.
        /// </summary>
        public SchemeRefundAccountAction(SchemeRefundDocument document, bool checkedDocument, bool isRootServer) : base(checkedDocument, isRootServer)
        {
            // Rejecting null here lets every later method read the field without its own check.
            if (document == null)
            {
                throw new ArgumentNullException();
            }

            this.document = document;
        }

        /// <summary>
        /// All validation reads come first and throw before anything is written, so a failure at
        /// any of them leaves no rows behind. The writes come last, in one transaction.
        /// </summary>
        protected override void ProcessAccountAction(IMPDataBase dataBase)
        {
            // Document-level validation runs before the lock is taken.
            document.Check();
            int clientID = 0;
            IMPDbCommandExecuter cmdExec = (IMPDbCommandExecuter)dataBase;
            // Locking the database object serializes this action with any other code that locks
            // the same instance, so these reads and writes are not interleaved with theirs.
            lock (dataBase)
            {
                DataTable currencyDir = dataBase.GetDir(BuildCurrencyQuery(), false);
                if (currencyDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.CurrencyNotFound, document.CurrencyID), ProcessingErrors.CurrencyNotFound);
                }
                decimal docCurrencyRate = Convert.ToDecimal(currencyDir.Rows[0][SyncConst.Currency.CurrencyRate]);
                // Zero or negative rates are refused here, before they could reach the sum
                // conversion in ProcessAccounts.
                if (docCurrencyRate <= 0)
                {
                    throw new ProcessingException(CultureStrings.InvalidCurrencyRate, ProcessingErrors.InvalidCurrencyRate);
                }

                // Only the first card row is used for every card check below.
                DataTable dcardDir = dataBase.GetDir(BuildDCardQuery(), false);
                if (dcardDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.DCardNotFound, document.DCardCode), ProcessingErrors.DCardNotFound);
                }
                // Two card rules: IsPayment must be non-zero and Locked must be zero, each with
                // its own error code.
                if (Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.IsPayment]) == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.DCardIsNotPayment, document.DCardCode), ProcessingErrors.DCardIsNotPayment);
                }
                if (Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.Locked]) != 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.DCardIsLocked, document.DCardCode), ProcessingErrors.DCardIsLocked);
                }
                // The client ID drives the later lookups, and the card ID is written into the
                // account document.
                clientID = Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.ClntID]);
                string dcardID = Convert.ToString(dcardDir.Rows[0][SyncConst.DCard.DCardID]);

                // GetScalar results are tested for both null and DBNull, so no row and a null
                // value both count as not found.
                object clientGrpIDObj = cmdExec.GetScalar(BuildClientGrpIDQuery(clientID));
                if (clientGrpIDObj == null || clientGrpIDObj == DBNull.Value)
                {
                    throw new ProcessingException(String.Format(CultureStrings.ClientNotFound, clientID), ProcessingErrors.ClientNotFound);
                }

                // The group ID must lead to a group type; otherwise the error names the group ID
                // rather than the client.
                object clientGrpTypeObj = cmdExec.GetScalar(BuildClientGrpTypeIDQuery(Convert.ToInt32(clientGrpIDObj)));
                if (clientGrpTypeObj == null || clientGrpTypeObj == DBNull.Value)
                {
                    throw new ProcessingException(String.Format(CultureStrings.ClientGrpNotFound, clientGrpIDObj), ProcessingErrors.ClientGrpNotFound);
                }
                ClientGrpType clientGrpType = TypeConverter.ToClientGrpType(Convert.ToInt32(clientGrpTypeObj));

                // These rows are the ordered items ProcessAccounts walks; an empty scheme fails
                // here, before any write.
                DataTable jointPaymentSchemeDir = dataBase.GetDir(BuildJointPaymentSchemeItemsQuery(), false);
                if (jointPaymentSchemeDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.PaymentSchemeIsEmpty, document.PaymentSchemeID), ProcessingErrors.PaymentSchemeIsEmpty);
                }

                DataTable sareaDir = dataBase.GetDir(BuildSAreaQuery(), false);
                if (sareaDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.SAreaNotFound, document.SAreaID), ProcessingErrors.SAreaNotFound);
                }
                // The SArea's FirmID leads to the firm row, which must exist.
                int firmID = Convert.ToInt32(sareaDir.Rows[0][SyncConst.SArea.FirmID]);

                DataTable firmDir = dataBase.GetDir(BuildFirmQuery(firmID), false);
                if (firmDir.Rows.Count == 0)
                {
                    throw new ProcessingException(String.Format(CultureStrings.FirmNotFound, firmID), ProcessingErrors.FirmNotFound);
                }

                DataTable loyaltyClubDir = null;
                bool fromLoyaltyProgram = false;
                // A null LoyaltyClubID skips the club lookup. Otherwise the club counts only when
                // its row is found, and only then is AccumAccountTypeID read from it.
                if (!(firmDir.Rows[0][SyncConst.Firm.LoyaltyClubID] is DBNull))
                {
                    int loyaltyClubID = Convert.ToInt32(firmDir.Rows[0][SyncConst.Firm.LoyaltyClubID]);
                    loyaltyClubDir = dataBase.GetDir(BuildLoyaltyClubQuery(loyaltyClubID), false);
                    if (loyaltyClubDir.Rows.Count != 0)
                    {
                        fromLoyaltyProgram = true;
                    }
                }
                int accumTypeID = 0;
                if (fromLoyaltyProgram)
                {
                    accumTypeID = Convert.ToInt32(loyaltyClubDir.Rows[0][SyncConst.LoyaltyClub.AccumAccountTypeID]);
                }

                // The writes run inside a ClientAccountsAccessContext built for this client and
                // disposed when the block ends.
                using (ClientAccountsAccessContext clientAccountContext = new
                        ClientAccountsAccessContext(clientID))
                {
                    // For an unchecked document, an already stored document with the same ID makes
                    // the call return without writing or throwing, so resending it does not refund
                    // twice.
                    if (!CheckedDocument)
                    {
                        object isDocExistsObj = cmdExec.GetScalar(BuildIsDocExistsQuery(document.DocID));
                        if (isDocExistsObj == null || isDocExistsObj is DBNull)                        
                        {
                            // The account document is inserted before ProcessAccounts changes the
                            // account and adds the transaction row. Commit is reached only if both
                            // finish without throwing.
                            using (TransactionContext trans = new TransactionContext(dataBase))
                            {
                                cmdExec.ExecuteNonQuery(BuildCreateAccountDocQuery(dcardID, docCurrencyRate));
                                ProcessAccounts(dataBase, jointPaymentSchemeDir, clientID, docCurrencyRate);
                                trans.Commit();
                            }
                        }
                    }
                    else
                    {
                        // Checked documents skip the existence test and are written directly, in
                        // the same insert-then-process order.
                        using (TransactionContext trans = new TransactionContext(dataBase))
                        {
                            cmdExec.ExecuteNonQuery(BuildCreateAccountDocQuery(dcardID, docCurrencyRate));
                            ProcessAccounts(dataBase, jointPaymentSchemeDir, clientID, docCurrencyRate);
                            trans.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks the scheme items in order and applies the refund to the first item for which the
        /// client has an open active account of that type and currency, then returns, so at most
        /// one account is changed. Example: with items A, B, C where only B has an account, A is
        /// skipped, B is changed and C is never read. If no item has an account, reaching the last
        /// item throws AccountSubNotEnoughMoney.
        /// </summary>
        private void ProcessAccounts(IMPDataBase dataBase, DataTable paymentSchemeDir, int clientID, decimal docCurrencyRate)
        {
            IMPDbCommandExecuter cmdExec = (IMPDbCommandExecuter)dataBase;
            for (int i = 0; i < paymentSchemeDir.Rows.Count; i++)
            {
                long updateNum = 0;
                // Marks the item whose missing account ends the search with an error instead of
                // moving on.
                bool isLast = (i == paymentSchemeDir.Rows.Count - 1);
                int currencyID = Convert.ToInt32(paymentSchemeDir.Rows[i][SyncConst.Currency.CurrencyID]);
                decimal paymentSchemeCurrencyRate = Convert.ToDecimal(paymentSchemeDir.Rows[i][SyncConst.Currency.CurrencyRate]);
                // Each item's rate is checked before its account lookup, so an invalid rate on an
                // item that would have been skipped still aborts the refund.
                if (paymentSchemeCurrencyRate <= 0)
                {
                    throw new ProcessingException(CultureStrings.InvalidCurrencyRate, ProcessingErrors.InvalidCurrencyRate);
                }
                int accountTypeID = Convert.ToInt32(paymentSchemeDir.Rows[i][SyncConst.AccountType.AccountTypeID]);
                AccountTargetType accountTargetType = TypeConverter.ToAccountType(Convert.ToInt32(paymentSchemeDir.Rows[i][SyncConst.AccountType.AccountTypeValue]));
                PrepQuery paymentQuery = BuildFindOpenedActiveAccountQuery(accountTypeID, currencyID, clientID);
                DataTable paymentAccountDir = dataBase.GetDir(paymentQuery, false);
                if (paymentAccountDir.Rows.Count == 0 && isLast)
                {
                    throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID), ProcessingErrors.AccountSubNotEnoughMoney);
                }
                if (paymentAccountDir.Rows.Count != 0)
                {
                    int localAccounts = 0;
                    int globalAccounts = 0;
                    foreach (DataRow row in paymentAccountDir.Rows)
                    {
                        if (Convert.ToInt32(row[SyncConst.Account.IsLocal]) == 0)
                        {
                            globalAccounts++;
                        }
                        else
                        {
                            localAccounts++;
                        }
                    }
                    // At most one global and one local account may match an item; more of either
                    // kind throws. A valid result therefore holds one row, or one global row and
                    // one local row.
                    if (globalAccounts > 1)
                    {
                        throw new ProcessingException(String.Format(CultureStrings.TooManySimilarGlobalAcounts, clientID),
                            ProcessingErrors.TooManySimilarGlobalAcounts);
                    }
                    if (localAccounts > 1)
                    {
                        throw new ProcessingException(String.Format(CultureStrings.TooManySimilarLocalAcounts, clientID),
                            ProcessingErrors.TooManySimilarLocalAcounts);
                    }

                    DataRow accountRow;
                    // With one global and one local row, the local one is chosen whichever order
                    // they come in. With a single row, that row is used.
                    if (paymentAccountDir.Rows.Count == 2)
                    {
                        if (Convert.ToInt32(paymentAccountDir.Rows[0][SyncConst.Account.IsLocal]) == 0)
                        {
                            accountRow = paymentAccountDir.Rows[1];
                        }
                        else
                        {
                            accountRow = paymentAccountDir.Rows[0];
                        }
                    }
                    else
                    {
                        accountRow = paymentAccountDir.Rows[0];
                    }

                    bool isAccountLocal = (Convert.ToInt32(accountRow[SyncConst.Account.IsLocal]) != 0);
                    // An update number is reserved and read only for a global account on the root
                    // server; every other case passes 0.
                    if (IsRootServer && !isAccountLocal)
                    {
                        cmdExec.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
                        updateNum = Convert.ToInt64(cmdExec.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
                    }

                    long accountIntID1 = Convert.ToInt64(accountRow[SyncConst.Account.AccountID1]);
                    long accountIntID2 = Convert.ToInt64(accountRow[SyncConst.Account.AccountID2]);
                    decimal accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);

                    // Converts the document sum into the item's currency and floors it to a whole
                    // amount. Example: 150 at document rate 1 and item rate 0.3 gives 500, while
                    // 10 at rate 1 and item rate 30 gives 0.33, which floors to 0.
                    decimal transSum = document.DocSum * docCurrencyRate / paymentSchemeCurrencyRate;
                    transSum = Math.Floor(transSum);
                    // A sum that floors to 0 makes the refund fail before the account is touched.
                    if (transSum == 0)
                    {
                        throw new ProcessingException(CultureStrings.SchemeRefundSumTooLow, ProcessingErrors.SchemeRefundSumTooLow);
                    }

                    PrepQuery accCommand;
                    switch (accountTargetType)
                    {
                        // A Stock account's sum is lowered and must be at least the converted sum;
                        // a balance of 400 against 500 throws. Every other account type has its
                        // sum raised.
                        case AccountTargetType.Stock:
                            if (accountSum < transSum)
                            {
                                throw new ProcessingException(CultureStrings.TransactionAccountSubZerro, ProcessingErrors.TransactionAccountSubZerro);
                            }
                            accCommand = BuildDecreaseAccountSumQuery(accountIntID1, accountIntID2, transSum, updateNum, isAccountLocal);
                            break;
                        default:
                            accCommand = BuildIncreaseAccountSumQuery(accountIntID1, accountIntID2, transSum, updateNum, isAccountLocal);
                            break;
                    }

                    cmdExec.ExecuteNonQuery(accCommand);
                    long docIntID1 = 0;
                    long docIntID2 = 0;
                    // The document GUID is split into the same two 64-bit halves used in
                    // BuildCreateAccountDocQuery, so the transaction refers to the document
                    // inserted just before.
                    GuidHelper.ToInt64(document.DocID, ref docIntID1, ref docIntID2);
                    AccountTrans accountTrans = new AccountTrans();
                    accountTrans.AccountDocID1 = docIntID1;
                    accountTrans.AccountDocID2 = docIntID2;
                    accountTrans.AccountID1 = accountIntID1;
                    accountTrans.AccountID2 = accountIntID2;
                    // The row is recorded as ChargeOff whichever way the account sum moved.
                    // DocTransSum keeps the unconverted document sum, and TransSum keeps the
                    // converted one together with the item's rate.
                    accountTrans.ActionType = AccountActionType.ChargeOff;
                    accountTrans.DocTransSum = document.DocSum;
                    // ItemOrder 1 agrees with the TransItemsCount of 1 written on the account
                    // document, because only one transaction row is created per refund.
                    accountTrans.ItemOrder = 1;
                    accountTrans.TransSum = transSum;
                    accountTrans.CurrencyRate = paymentSchemeCurrencyRate;
                    // The transaction row is always given update number 0, whereas the account
                    // update may carry a reserved one.
                    accountTrans.UpdateNum = 0;
                    PrepQuery accountTransQuery = BuildCreateAccountTransQuery(accountTrans);

                    cmdExec.ExecuteNonQuery(accountTransQuery);
                    // Returning here stops the walk after the first account found, so later scheme
                    // items are never applied.
                    return;
                }
            }
        }

        #region Queries for work with account and logs

        /// <summary>
        /// Each Build* helper takes a prepared query from a shared builder and fills its named
        /// parameters; this one keys the currency lookup by the document's currency ID.
        /// </summary>
        private PrepQuery BuildCurrencyQuery()
        {
            PrepQuery query = AccountQueryBuilder.GetCurrencyDataQuery();
            query.Parameters[SyncConst.Currency.CurrencyID].ParamValue = document.CurrencyID;
            return query;
        }

        private PrepQuery BuildDCardQuery()
        {
            PrepQuery query = ClientQueryBuilder.GetDCardByCodeQuery();
            query.Parameters[SyncConst.DCard.DCardCode].ParamValue = document.DCardCode;
            return query;
        }

        private PrepQuery BuildClientGrpIDQuery(int clientID)
        {
            PrepQuery query = ClientQueryBuilder.GetClientGrpIDByClinetIDQuery();
            query.Parameters[SyncConst.Clnt.ClntID].ParamValue = clientID;
            return query;
        }

        private PrepQuery BuildClientGrpTypeIDQuery(int clientGrpID)
        {
            PrepQuery query = ClientQueryBuilder.GetClientGrpTypeByGrpIDQuery();
            query.Parameters[SyncConst.ClntGrp.ClntGrpID].ParamValue = clientGrpID;
            return query;
        }

        private PrepQuery BuildJointPaymentSchemeItemsQuery()
        {
            PrepQuery query = AccountQueryBuilder.GetJointPaymentSchemeItemsQuery();
            query.Parameters[SyncConst.PaymentScheme.PaymentSchemeID].ParamValue = document.PaymentSchemeID;
            return query;
        }

        private PrepQuery BuildSAreaQuery()
        {
            PrepQuery query = SystemQueryBuilder.GetSAreaQuery();
            query.Parameters[SyncConst.SArea.SAreaID].ParamValue = document.SAreaID;
            return query;
        }

        private PrepQuery BuildFirmQuery(int firmID)
        {
            PrepQuery query = SystemQueryBuilder.GetFirmQuery();
            query.Parameters[SyncConst.Firm.FirmID].ParamValue = firmID;
            return query;
        }

        private PrepQuery BuildLoyaltyClubQuery(int loyaltyClubID)
        {
            PrepQuery query = SystemQueryBuilder.GetLoyaltyQuery();
            query.Parameters[SyncConst.LoyaltyClub.LoyaltyClubID].ParamValue = loyaltyClubID;
            return query;
        }

        /// <summary>
        /// Fills the account document insert. Its key is the document GUID split into two longs. It
        /// also gets the current local time through DateTimeHelper.ToLogDate, the document's
        /// currency with the rate read in ProcessAccountAction, and the card ID found by code.
        /// </summary>
        private PrepQuery BuildCreateAccountDocQuery(string dcardID, decimal currencyRate)
        {
            long accountDocIntID1 = 0;
            long accountDocIntID2 = 0;
            GuidHelper.ToInt64(document.DocID, ref accountDocIntID1, ref accountDocIntID2);

            PrepQuery query = AccountDocQueryBuilder.GetCreateAccountDocQuery();
            query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = accountDocIntID1;
            query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = accountDocIntID2;
            query.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue = (int)document.AccountDocSource;
            query.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue = DateTimeHelper.ToLogDate(DateTime.Now);
            query.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = (int)document.AccountDocType;
            query.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue = document.CurrencyID;
            query.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue = currencyRate;
            query.Parameters[SyncConst.AccountDoc.DCardID].ParamValue = dcardID;
            query.Parameters[SyncConst.AccountDoc.DocSum].ParamValue = document.DocSum;
            // The document has no parent, so both halves are database nulls.
            query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = DBNull.Value;
            query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = DBNull.Value;
            query.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue = document.SAreaID;
            query.Parameters[SyncConst.AccountDoc.SystemID].ParamValue = document.SystemID;
            // One transaction item and update number 0, matching the single AccountTrans row
            // written by ProcessAccounts.
            query.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue = 1;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = 0;

            return query;
        }

        /// <summary>
        /// Copies each AccountTrans field to the parameter of the same name, with ActionType cast
        /// to its integer value.
        /// </summary>
        private PrepQuery BuildCreateAccountTransQuery(AccountTrans accountTrans)
        {
            PrepQuery query = AccountDocQueryBuilder.GetCreateAccountTransQuery();
            query.Parameters[SyncConst.AccountTrans.AccountDocID1].ParamValue = accountTrans.AccountDocID1;
            query.Parameters[SyncConst.AccountTrans.AccountDocID2].ParamValue = accountTrans.AccountDocID2;
            query.Parameters[SyncConst.AccountTrans.AccountID1].ParamValue = accountTrans.AccountID1;
            query.Parameters[SyncConst.AccountTrans.AccountID2].ParamValue = accountTrans.AccountID2;
            query.Parameters[SyncConst.AccountTrans.ActionType].ParamValue = (int)accountTrans.ActionType;
            query.Parameters[SyncConst.AccountTrans.DocTransSum].ParamValue = accountTrans.DocTransSum;
            query.Parameters[SyncConst.AccountTrans.ItemOrder].ParamValue = accountTrans.ItemOrder;
            query.Parameters[SyncConst.AccountTrans.TransSum].ParamValue = accountTrans.TransSum;
            query.Parameters[SyncConst.AccountTrans.CurrencyRate].ParamValue = accountTrans.CurrencyRate;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = accountTrans.UpdateNum;
            return query;
        }

        /// <summary>
        /// On the root server, or for a local account, this uses the variant that also sets the
        /// sync status flag. A global account on a non-root server gets the plain sum update.
        /// updateNum is 0 unless ProcessAccounts reserved one.
        /// </summary>
        private PrepQuery BuildIncreaseAccountSumQuery(long accountID1, long accountID2, decimal sum, long updateNum, bool isLocal)
        {
            PrepQuery query;
            if (IsRootServer || isLocal)
            {
                query = AccountQueryBuilder.GetIncreaseAccountSumAndSyncStatusFlagQuery();
            }
            else
            {
                query = AccountQueryBuilder.GetIncreaseAccountSumQuery();
            }
            query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
            query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
            query.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
            return query;
        }

        /// <summary>
        /// Same variant choice as BuildIncreaseAccountSumQuery, here for lowering a Stock account's
        /// sum; the balance check is done by the caller.
        /// </summary>
        private PrepQuery BuildDecreaseAccountSumQuery(long accountID1, long accountID2, decimal sum, long updateNum, bool isLocal)
        {
            PrepQuery query;
            if (IsRootServer || isLocal)
            {
                query = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();
            }
            else
            {
                query = AccountQueryBuilder.GetDecreaseAccountSumQuery();
            }
            query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
            query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
            query.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
            return query;
        }

        /// <summary>
        /// Looks up accounts by type, currency and client. ProcessAccounts accepts zero rows, one
        /// row, or one global row plus one local row.
        /// </summary>
        private PrepQuery BuildFindOpenedActiveAccountQuery(int accountTypeID, int currencyID, int clientID)
        {
            PrepQuery query = AccountQueryBuilder.GetFindOpenedActiveAccountByAKQuery();
            query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
            query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
            query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
            return query;
        }

        #endregion
    }
}
