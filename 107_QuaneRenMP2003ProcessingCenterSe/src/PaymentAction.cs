/*
 * Carries out a payment against a client's accounts, working from a payment document identified by
 * a discount card. ProcessAccountAction holds a lock on the database while it checks the currency,
 * card, client, group, payment scheme, sales area, firm, loyalty club and PIN in order, failing
 * with a ProcessingException at the first missing or blocked item. ProcessAccounts then walks the
 * payment scheme rows, debiting one matching account per row until the document sum is covered.
 * Inside one transaction it writes the account document and one transaction row per debit. The
 * Build* helpers fill prepared queries from the document and the values found along the way.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// One instance wraps one PaymentDocument. The checkedDocument and isRootServer flags reach the
    /// base class and come back as CheckedDocument and IsRootServer, which choose the duplicate
    /// check and the update-number and sync-flag branches.
    /// </summary>
    internal sealed class PaymentAction : DocumentAction
    {
        /// <summary>
        /// Supplies every document-level value used below: currency, card code, scheme, sales area,
        /// sum, PIN and DocID.
        /// </summary>
        private PaymentDocument document;

        /// <summary>
        /// A null document is rejected at once, so every later use of the field can assume it is
        /// set.
        /// </summary>
        public PaymentAction(PaymentDocument document, bool checkedDocument, bool isRootServer)
            : base(checkedDocument, isRootServer)
        {
            if (document == null)
                throw new ArgumentNullException();
            this.document = document;
        }

        /// <summary>
        /// Every lookup comes before any write, so a failed check leaves the database untouched.
        /// Writes start only inside the transaction, after the duplicate-document check.
        /// </summary>
        protected override void ProcessAccountAction(IMPDataBase dataBase)
        {
            // Runs the document's own validation before any database read.
            document.Check();

            int clientID = 0;
            string dcardID;
            decimal docCurrencyRate;
            bool isLoyaltyClub = false;
            DataTable paymentSchemeDir;
            // The same object is used both for directory reads (GetDir) and for scalar and
            // non-query commands, so it has to implement both interfaces.
            IMPDbCommandExecuter dbExecuter = (IMPDbCommandExecuter)dataBase;
            
            // Every step from the first lookup to the commit runs under a lock on the shared
            // database object, so two actions on the same object cannot interleave their reads and
            // debits.
            lock (dataBase)
            {
                // Получить валюту
                DataTable currencyDir = dataBase.GetDir(BuildCurrencyQuery(), false);
                if (currencyDir.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.CurrencyNotFound, document.CurrencyID), ServiceErrors.CurrencyNotFound);
                // The document currency's rate is later used as a divisor and multiplier in
                // ProcessAccounts, so a zero or negative rate is rejected here.
                docCurrencyRate = Convert.ToDecimal(currencyDir.Rows[0][SyncConst.Currency.CurrencyRate]);
                if (docCurrencyRate <= 0)
                    throw new ProcessingException(CultureStrings.InvalidCurrencyRate, ServiceErrors.InvalidCurrencyRate);

                // Карточка доступа
                DataTable dcardDir = dataBase.GetDir(BuildDCardQuery(), false);
                if (dcardDir.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.DCardNotFound, document.DCardCode), ServiceErrors.DCardNotFound);
                // The card must be flagged for payment and must not be locked. The order of the
                // two checks decides which error is reported when both fail.
                if (Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.IsPayment]) == 0)
                    throw new ProcessingException(String.Format(CultureStrings.DCardIsNotPayment, document.DCardCode),
                        ServiceErrors.DCardIsNotPayment);
                if (Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.Locked]) != 0)
                    throw new ProcessingException(String.Format(CultureStrings.DCardIsLocked, document.DCardCode),
                        ServiceErrors.DCardIsLocked);
                // The card row supplies both the owning client, which drives the client and
                // account lookups, and the card ID, which is written into the account document.
                clientID = Convert.ToInt32(dcardDir.Rows[0][SyncConst.DCard.ClntID]);
                dcardID = Convert.ToString(dcardDir.Rows[0][SyncConst.DCard.DCardID]);

                // Клиент
                DataTable clientInfo = dataBase.GetDir(BuildClientInfoQuery(clientID), false);
                if (clientInfo.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.ClientNotFound, clientID), ServiceErrors.ClientNotFound);
                int clientGrpID = Convert.ToInt32(clientInfo.Rows[0][SyncConst.Clnt.ClntGrpID]);
                // A null or DBNull scalar means the client's group has no type row. The lock check
                // on the client comes only after this, so a missing group is reported first.
                object clientGrpTypeObj = dbExecuter.GetScalar(BuildClientGrpTypeIDQuery(clientGrpID));
                if (clientGrpTypeObj == null || clientGrpTypeObj is DBNull)
                    throw new ProcessingException(String.Format(CultureStrings.ClientGrpNotFound, clientGrpID), ServiceErrors.ClientGrpNotFound);
                if (Convert.ToInt32(clientInfo.Rows[0][SyncConst.Clnt.IsLocked]) != 0)
                    throw new ProcessingException(String.Format(CultureStrings.ClientIsLocked, clientID), ServiceErrors.ClientIsLocked);
                // The converted value is not used again in this method.
                ClientGrpType clientGrpType = TypeConverter.ToClientGrpType(Convert.ToInt32(clientGrpTypeObj));

                // Схема платежей
                paymentSchemeDir = dataBase.GetDir(BuildJointPaymentSchemeItemsQuery(), false);
                // An empty scheme would leave ProcessAccounts with nothing to debit, so it is
                // rejected before any account is touched.
                if (paymentSchemeDir.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.PaymentSchemeIsEmpty, document.PaymentSchemeID),
                        ServiceErrors.PaymentSchemeIsEmpty);

                // Торговая точка
                DataTable sareaDir = dataBase.GetDir(BuildSAreaQuery(), false);
                if (sareaDir.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.SAreaNotFound, document.SAreaID), ServiceErrors.SAreaNotFound);
                // The firm is reached only through the sales area, so a sales area that exists but
                // has no matching firm fails with FirmNotFound.
                int firmID = Convert.ToInt32(sareaDir.Rows[0][SyncConst.SArea.FirmID]);

                // Фирма
                DataTable firmDir = dataBase.GetDir(BuildFirmQuery(firmID), false);
                if (firmDir.Rows.Count == 0)
                    throw new ProcessingException(String.Format(CultureStrings.FirmNotFound, firmID), ServiceErrors.FirmNotFound);

                // Программа лояльности
                DataTable loyaltyClubDir = null;
                // The loyalty club applies only when the firm names one and that club's row
                // exists. Otherwise isLoyaltyClub stays false and loyaltyClubDir is never indexed.
                if (!(firmDir.Rows[0][SyncConst.Firm.LoyaltyClubID] is DBNull))
                {
                    int loyaltyClubID = Convert.ToInt32(firmDir.Rows[0][SyncConst.Firm.LoyaltyClubID]);
                    loyaltyClubDir = dataBase.GetDir(BuildLoyaltyClubQuery(loyaltyClubID), false);
                    if (loyaltyClubDir.Rows.Count != 0)
                    {
                        isLoyaltyClub = true;
                    }
                }

                // ПИН-код
                object askPIN;
                // Whether to ask for a PIN resolves from the most specific setting down: the sales
                // area first, then the firm, then the loyalty club. If none of these is set, the
                // value is 0, which means no check.
                askPIN = sareaDir.Rows[0][SyncConst.SArea.AskPINCode];
                if (askPIN == null || askPIN is DBNull)
                {
                    askPIN = firmDir.Rows[0][SyncConst.Firm.AskPINCode];
                    if (askPIN == null || askPIN is DBNull)
                    {
                        if (isLoyaltyClub)
                            askPIN = loyaltyClubDir.Rows[0][SyncConst.LoyaltyClub.AskPINCode];
                        else
                            askPIN = 0;
                    }
                }

                // The PIN is checked only when asking is enabled and the card has a stored PIN. A
                // card with no stored PIN passes, whatever the document carries.
                object PINCode = dcardDir.Rows[0][SyncConst.DCard.PINCode];
                // Если ПИН-код не запрашивается, не указан или он 0, то пропускаем проверку
                if (Convert.ToInt32(askPIN) != 0 && !(PINCode == null || PINCode is DBNull))
                {
                    // Если по какой-то причине ПИН в БД есть, а в документе его нет, то ошибка
                    // см. CheckPINCode
                    string pinCode = Convert.ToString(PINCode);
                    AccountHelper.CheckPINCode(document.PinCode, pinCode);
                }

                if (isLoyaltyClub)
                {
                    int accumAccountTypeID = Convert.ToInt32(loyaltyClubDir.Rows[0][SyncConst.LoyaltyClub.AccumAccountTypeID]);
                }

                // Wraps the duplicate check, the debits and the inserts for this client.
                using (new ClientAccountsAccessContext(clientID))
                {
                    // An unchecked document whose DocID already exists ends the action quietly,
                    // without error, so resubmitting the same document does not debit twice.
                    if (!CheckedDocument)
                    {
                        object isDocObj = dbExecuter.GetScalar(BuildIsDocExistsQuery(document.DocID));
                        if (isDocObj != null && !(isDocObj is DBNull))
                            return;
                    }

                    // The account debits run inside ProcessAccounts before the document and its
                    // rows are inserted. Commit is reached only when all of these succeed, because
                    // any exception leaves the using block first.
                    using (TransactionContext transaction = new TransactionContext(dataBase))
                    {
                        // Списание средств
                        List<AccountTrans> accountTrans = ProcessAccounts(dataBase, paymentSchemeDir, clientID, docCurrencyRate);
                        // This guards the case where no scheme row produced a debit, for example
                        // because every account found had a zero or negative balance in document
                        // currency.
                        if (accountTrans.Count == 0)
                            throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID), ServiceErrors.AccountSubNotEnoughMoney);

                        // Создание документа
                        dbExecuter.ExecuteNonQuery(BuildCreateAccountDocQuery(dcardID, docCurrencyRate, accountTrans.Count));

                        // Создание элементов документа
                        foreach (AccountTrans actrans in accountTrans)
                        {
                            // Each row carries the ItemOrder assigned in ProcessAccounts, so the
                            // rows are written in debit order, 0, 1, 2 and so on, matching the
                            // TransItemsCount written on the document.
                            PrepQuery cmd = BuildCreateAccountTransQuery(actrans);
                            dbExecuter.ExecuteNonQuery(cmd);
                        }
                        // Runs only after the document and all of its rows have been written.
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Scheme rows are taken in table order, and each row debits at most one account. The
        /// document's share taken from each account is subtracted from remainder until it reaches
        /// 0. Returns one AccountTrans per account actually debited and issues each debit query as
        /// it goes.
        /// </summary>
        private List<AccountTrans> ProcessAccounts(IMPDataBase dataBase, DataTable paymentSchemeDir, int clientID, decimal docCurrencyRate)
        {
            // On the root server, one update number is reserved the first time a global account is
            // debited. It is reused for every later global debit of the same document.
            bool serverUpdateNumAcquired = false;
            long serverUpdateNum = 0;

            // Held in document currency. Each debit lowers it by the document-currency value it
            // covered.
            decimal remainder = document.DocSum;
            IMPDbCommandExecuter dbExecuter = (IMPDbCommandExecuter)dataBase;

            List<AccountTrans> accTrans = new List<AccountTrans>();

            // Цикл по типам платежей
            for (int index = 0; index < paymentSchemeDir.Rows.Count; index++)
            {
                PrepQuery query;

                long updateNum = 0;

                // Only on the last scheme row does a shortfall become an error. Earlier rows
                // simply pass what they cannot cover on to later rows.
                bool latest = index == paymentSchemeDir.Rows.Count - 1;
                int currencyID = Convert.ToInt32(paymentSchemeDir.Rows[index][SyncConst.Currency.CurrencyID]);
                decimal currencyRate = Convert.ToDecimal(paymentSchemeDir.Rows[index][SyncConst.Currency.CurrencyRate]);
                // The row's rate is both a multiplier and a divisor in the conversions below, so
                // it must be positive.
                if (currencyRate <= 0)
                    throw new ProcessingException(
                        CultureStrings.InvalidCurrencyRate,
                        ServiceErrors.InvalidCurrencyRate);
                int accountTypeID = Convert.ToInt32(paymentSchemeDir.Rows[index][SyncConst.AccountType.AccountTypeID]);
                AccountTargetType type = TypeConverter.ToAccountType(Convert.ToInt32(paymentSchemeDir.Rows[index][SyncConst.AccountType.AccountTypeValue]));

                // Ищем счет подходящий под текущие условия
                query = BuildFindOpenedActiveAccountQuery(accountTypeID, currencyID, clientID);
                // Finds the client's accounts that match this row's account type and currency.
                DataTable accountsDir = dataBase.GetDir(query, false);

                // If the last row finds no account while money is still owed, the payment fails.
                // If remainder is already 0 the loop has broken earlier, so this is reached only
                // when something is left.
                if ((accountsDir.Rows.Count == 0) && latest && (remainder > 0))
                {
                    // нет средств для списания
                    throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID), ServiceErrors.AccountSubNotEnoughMoney);
                }
                if (accountsDir.Rows.Count != 0)
                {
                    // Проверяем условия, что оба счета глобальные, либо один из них глобальный и один локальный
                    // Не может быть 2 глобальных или 2 локальных счёта одного типа валюты у клиента
                    int localCount = 0;
                    int globalCount = 0;
                    // Any IsLocal value other than Global counts as local. The rule allows at most
                    // one account of each kind.
                    foreach (DataRow drow in accountsDir.Rows)
                    {
                        if (Convert.ToInt32(drow[SyncConst.Account.IsLocal]) == (int)LocalType.Global)
                            globalCount++;
                        else
                            localCount++;
                    }
                    // More than one global or more than one local account for the same type and
                    // currency is an error, not a reason to pick one.
                    if (globalCount > 1)
                    {
                        throw new ProcessingException(String.Format(CultureStrings.TooManySimilarGlobalAcounts, clientID), ServiceErrors.TooManySimilarGlobalAcounts);
                    }
                    if (localCount > 1)
                    {
                        throw new ProcessingException(String.Format(CultureStrings.TooManySimilarLocalAcounts, clientID), ServiceErrors.TooManySimilarLocalAcounts);
                    }

                    // Если у клиента есть оба счета, то выбираем локальный
                    DataRow accountDir;
                    // With both kinds present, the local account is used. With a single row,
                    // whichever kind it is gets used.
                    if (accountsDir.Rows.Count == 2)
                    {
                        if (Convert.ToInt32(accountsDir.Rows[0][SyncConst.Account.IsLocal]) == (int)LocalType.Global)
                            accountDir = accountsDir.Rows[1];
                        else
                            accountDir = accountsDir.Rows[0];
                    }
                    else
                    {
                        accountDir = accountsDir.Rows[0];
                    }

                    // Decides both the update number used here and which decrease query
                    // BuildDecreaseAccountSumQuery picks.
                    bool isLocal = Convert.ToInt32(accountDir[SyncConst.Account.IsLocal]) != (int)LocalType.Global;

                    // получение UpdateNum
                    if (IsRootServer && !isLocal && !serverUpdateNumAcquired)
                    {
                        // Reserve first, then read back the reserved number for the Account table.
                        // Both happen once per document, guarded by serverUpdateNumAcquired.
                        dbExecuter.ExecuteNonQuery(BuildReserveUpdateNumQuery(SyncConst.Account.TableName));
                        serverUpdateNum = Convert.ToInt64(dbExecuter.GetScalar(BuildSelectUpdateNumQuery(SyncConst.Account.TableName)));
                        serverUpdateNumAcquired = true;
                    }

                    // Local accounts, and every account on a non-root server, keep updateNum at 0.
                    if (IsRootServer && !isLocal)
                        updateNum = serverUpdateNum;

                    // For Expense accounts the available amount is MaxCredit minus AccountSum, not
                    // the stored sum itself.
                    decimal accountSum = Convert.ToDecimal(accountDir[SyncConst.Account.AccountSum]);
                    // Если счет типа "Расходный" необходимо уменьшить его значение до лимита овердрафта
                    // (доступная сумма на счёте может вычисляться как MaxCredit - AccountSum)
                    if (type == AccountTargetType.Expense)
                    {
                        accountSum = Convert.ToDecimal(accountDir[SyncConst.Account.MaxCredit])
                            - Convert.ToDecimal(accountDir[SyncConst.Account.AccountSum]);
                    }
                    // Converts the available amount into document currency and rounds it down. For
                    // example, an amount of 100 at rate 2 with a document rate of 1 gives 200.
                    decimal transSumCurr = accountSum * currencyRate / docCurrencyRate;
                    decimal transSumCurrDoc = 0;
                    decimal docTransSum = 0;

                    // округление вниз
                    transSumCurr = Math.Floor(transSumCurr);
                    // On the last row, the account must cover the whole remainder after rounding
                    // down. Otherwise the payment fails, and debits already issued for earlier
                    // rows are still uncommitted.
                    if (latest && (transSumCurr < remainder))
                    {
                        // нет средств для списания
                        throw new ProcessingException(String.Format(CultureStrings.AccountSubNotEnoughMoney, clientID), ServiceErrors.AccountSubNotEnoughMoney);
                    }
                    // An account worth less than one whole document unit, or a negative one, is
                    // skipped without a transaction row.
                    if (transSumCurr > 0)
                    {
                        // This branch takes the whole account. For example, with 200 available and
                        // 500 remaining, remainder drops to 300, docTransSum is 200, and the debit
                        // is 200 × 1 / 2 = 100 in account currency.
                        if (transSumCurr < remainder)
                        {
                            remainder -= transSumCurr;
                            docTransSum = transSumCurr;
                            transSumCurrDoc = docTransSum * docCurrencyRate / currencyRate;
                            transSumCurrDoc = Math.Floor(transSumCurrDoc);
                        }
                        else
                        {
                            // This branch covers the rest of the document. For example, with 500
                            // remaining at rates 1 and 2, docTransSum is 500 and the debit is 250
                            // in account currency. remainder becomes 0, so the loop ends.
                            docTransSum = remainder;
                            transSumCurrDoc = docTransSum * docCurrencyRate / currencyRate;
                            transSumCurrDoc = Math.Floor(transSumCurrDoc);
                            remainder = 0;
                        }

                        // Rounding down can turn a tiny share into 0, for example 1 × 1 / 3. Any
                        // covered share then debits at least 1 in account currency.
                        if (transSumCurrDoc == 0)
                            transSumCurrDoc = 1;

                        long accountID1 = Convert.ToInt64(accountDir[SyncConst.Account.AccountID1]);
                        long accountID2 = Convert.ToInt64(accountDir[SyncConst.Account.AccountID2]);
                        AccountTrans accountTrans = new AccountTrans();
                        // The document's DocID gives the pair of Int64 values stored as
                        // AccountDocID1 and AccountDocID2 on every row.
                        GuidHelper.ToInt64(document.DocID, out accountTrans.AccountDocID1, out accountTrans.AccountDocID2);
                        accountTrans.AccountID1 = accountID1;
                        accountTrans.AccountID2 = accountID2;
                        accountTrans.ActionType = AccountActionType.Sale;
                        accountTrans.DocTransSum = docTransSum;
                        // Taken from Count before the Add, so the orders run 0, 1, 2 in debit
                        // order.
                        accountTrans.ItemOrder = accTrans.Count;
                        accountTrans.TransSum = transSumCurrDoc;
                        accountTrans.CurrencyRate = currencyRate;
                        // Rows are always written with UpdateNum 0, even when the account debit
                        // below carries the reserved server number.
                        accountTrans.UpdateNum = 0;
                        accTrans.Add(accountTrans);

                        // Списание остатка с подходящего счета

                        if (type == AccountTargetType.Expense)
                        {
                            // For Expense accounts the amount passed to the decrease query is
                            // negated. Other account types pass it as is.
                            query = BuildDecreaseAccountSumQuery(
                                accountID1, accountID2, -transSumCurrDoc, updateNum, isLocal);
                        }
                        else
                        {
                            query = BuildDecreaseAccountSumQuery(
                                accountID1, accountID2, transSumCurrDoc, updateNum, isLocal);
                        }
                        // The debit is sent now, inside the caller's open transaction. Breaking
                        // once remainder is 0 stops later scheme rows from being touched.
                        dbExecuter.ExecuteNonQuery(query);

                        // Если весь док-т удалось ocписать, то остаток дошел до 0, выходим из цикла
                        if (remainder <= 0)
                            break;
                    }
                }
            }
            // Comes back empty only when no scheme row yielded a positive debit. The caller treats
            // that as not enough money.
            return accTrans;
        }

        #region Queries builders
        /// <summary>
        /// Each builder takes a fresh prepared query from a shared query builder and sets its named
        /// parameters. The result is then run through GetDir, GetScalar or ExecuteNonQuery by the
        /// callers above.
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

        private PrepQuery BuildClientInfoQuery(int clientID)
        {
            PrepQuery query = ClientQueryBuilder.GetClientGrpIDAndIsLockedByClinetIDQuery();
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
        /// currencyRate here is the document currency's rate, and transItemsCount is the number of
        /// rows returned by ProcessAccounts.
        /// </summary>
        private PrepQuery BuildCreateAccountDocQuery(
            string dcardID, decimal currencyRate, int transItemsCount)
        {
            long docIDi1, docIDi2;
            GuidHelper.ToInt64(document.DocID, out docIDi1, out docIDi2);

            PrepQuery query = AccountDocQueryBuilder.GetCreateAccountDocQuery();
            query.Parameters[SyncConst.AccountDoc.AccountDocID1].ParamValue = docIDi1;
            query.Parameters[SyncConst.AccountDoc.AccountDocID2].ParamValue = docIDi2;
            query.Parameters[SyncConst.AccountDoc.AccountDocSource].ParamValue = (int)document.AccountDocSource;
            // The document time is the local time at which the document is written, not a time
            // carried by the document.
            query.Parameters[SyncConst.AccountDoc.AccountDocTime].ParamValue =
                DateTimeHelper.ToLogDate(DateTime.Now);
            query.Parameters[SyncConst.AccountDoc.AccountDocType].ParamValue = (int)document.AccountDocType;
            query.Parameters[SyncConst.AccountDoc.CurrencyID].ParamValue = document.CurrencyID;
            query.Parameters[SyncConst.AccountDoc.CurrencyRate].ParamValue = currencyRate;
            query.Parameters[SyncConst.AccountDoc.DCardID].ParamValue = dcardID;
            query.Parameters[SyncConst.AccountDoc.DocSum].ParamValue = document.DocSum;
            // Payment documents are always written without a parent document.
            query.Parameters[SyncConst.AccountDoc.ParentDocID1].ParamValue = DBNull.Value;
            query.Parameters[SyncConst.AccountDoc.ParentDocID2].ParamValue = DBNull.Value;
            query.Parameters[SyncConst.AccountDoc.SAreaID].ParamValue = document.SAreaID;
            query.Parameters[SyncConst.AccountDoc.SystemID].ParamValue = document.SystemID;
            query.Parameters[SyncConst.AccountDoc.TransItemsCount].ParamValue = transItemsCount;
            // The account document itself is always written with UpdateNum 0.
            query.Parameters[SyncConst.UpdateNumField].ParamValue = 0;
            return query;
        }

        /// <summary>
        /// Copies each AccountTrans field one to one into the insert parameters, with ActionType
        /// stored as its int value.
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
        /// Its rows feed the global and local account counting and the account choice in
        /// ProcessAccounts.
        /// </summary>
        private PrepQuery BuildFindOpenedActiveAccountQuery(int accountTypeID, int currencyID, int clientID)
        {
            PrepQuery query = AccountQueryBuilder.GetFindOpenedActiveAccountByAKQuery();

            query.Parameters[SyncConst.Account.AccountTypeID].ParamValue = accountTypeID;
            query.Parameters[SyncConst.Account.CurrencyID].ParamValue = currencyID;
            query.Parameters[SyncConst.Account.ClntID].ParamValue = clientID;
            return query;
        }

        /// <summary>
        /// sum arrives already signed by the caller: negated for Expense accounts, positive
        /// otherwise.
        /// </summary>
        private PrepQuery BuildDecreaseAccountSumQuery(
            long accountID1, long accountID2, decimal sum, long updateNum, bool isLocal)
        {
            // not IsLocal основной - Если нижестоящий или ГП
            PrepQuery query;
            // A global account on a non-root server uses the plain decrease query. On the root
            // server, and for local accounts anywhere, GetDecreaseAccountSumAndSyncStatusFlagQuery
            // is used instead.
            if (!IsRootServer && !isLocal)
            {
                query = AccountQueryBuilder.GetDecreaseAccountSumQuery();
            }
            else
            {
                query = AccountQueryBuilder.GetDecreaseAccountSumAndSyncStatusFlagQuery();
            }

            query.Parameters[SyncConst.Account.AccountID1].ParamValue = accountID1;
            query.Parameters[SyncConst.Account.AccountID2].ParamValue = accountID2;
            query.Parameters[SyncConst.Account.AccountSum].ParamValue = sum;
            query.Parameters[SyncConst.UpdateNumField].ParamValue = updateNum;
            return query;
        }

        /// <summary>
        /// Sets only the account type ID on the query.
        /// </summary>
        private PrepQuery BuildIsAccountTypeAliveQuery(int accountTypeID)
        {
            PrepQuery query = AccountQueryBuilder.GetIsAccountTypeAliveQuery();
            query.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accountTypeID;
            return query;
        }
        #endregion
    }
}
