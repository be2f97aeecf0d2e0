/*
 * Copies account sums into the per-client sum directory, working through account update numbers in
 * packets. Process compares the update number stored for the account table with the one stored for
 * the client sum table, checks the loyalty club settings with CheckLoyaltyDir, then walks the gap
 * between the two numbers one range at a time. Each range goes to ProcessAccount, which inserts or
 * updates one client sum row per account inside its own transaction. It also stores the range end
 * as the directory's new update number, so a run that is stopped or limited resumes after the last
 * committed range.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Класс обработчика сумм по карточкам
    /// </summary>
    internal class ClientSumProcessor : IntegrationServiceBase
    {
        private IMPDataBase dataBase;
        /// <summary>
        /// Width of one update-number range, not a row count: a packet may return any number of
        /// account rows.
        /// </summary>
        private int packetSize;
        /// <summary>
        /// Zero means no limit on the number of packets per run.
        /// </summary>
        private int maxPacketsCount;

        /// <summary>
        /// Конструктор с инициализацией
        /// </summary>
        /// <param name="dataBase">Соединение с БД</param>
        /// <param name="packetSize">Размер пачки</param>
        /// <param name="maxPacketsCount">Максимальное количество пачек за одну обработку</param>
        /// <param name="checkTerminatedHandler">Обработчик проверки на прерывания</param>
        /// <param name="sendInfoEventHandler">Обработчик передачи информации о ходе процесса клиенту</param>
        public ClientSumProcessor(IMPDataBase dataBase, int packetSize, int maxPacketsCount, CheckTerminatedHandler checkTerminatedHandler, EventHandler<ProcessingInfoEventArgs> sendInfoEventHandler)
            : base(checkTerminatedHandler, sendInfoEventHandler)
        {
            this.dataBase = dataBase;
            this.packetSize = packetSize;
            this.maxPacketsCount = maxPacketsCount;
        }

        /// <summary>
        /// Начало обработки карточек
        /// </summary>
        override public void Process()
        {
            try
            {
                int currentPacketNum = 1;
                int processedCount = 0;

                // The account number is the newest account change, and the sum directory number is
                // the last range already copied. The difference between them is the work still to
                // do.
                long currAccUpdateNum = UpdateNumLoader.Instance.LoadUpdateNum(SyncConst.Account.TableName);
                long cardSumsDirUpdateNum = UpdateNumLoader.Instance.LoadUpdateNum(SyncConst.PCClntSum.TableName);

                //если счета сумм по карточкам не обновлялись - ничего не делаем
                if (cardSumsDirUpdateNum == currAccUpdateNum)
                    return;

                // Sent only after the equality check, so a run with nothing to do stays silent.
                SendInfo(CultureStrings.ClientSumProcessingStarted);

                //инициализируем кол получаемых записей о счетах
                long updateNumFrom = cardSumsDirUpdateNum + 1;

                //получаем типы счетов по картам
                PrepQuery loyaltyQuery = SystemQueryBuilder.GetAllLoyaltyParamQuery();
                // Each row describes one loyalty club, with its currency, accumulation account
                // type and bonus account type.
                DataTable loyaltyDir = dataBase.GetDir(loyaltyQuery, false);

                // With no clubs there is nothing to distribute. The run returns without a finish
                // message and without moving the directory's update number.
                if (loyaltyDir.Rows.Count == 0)
                    return;

                // Throws ProcessingException on a conflicting setup. The generic catch below logs
                // it and sends it to the client before any packet is written.
                CheckLoyaltyDir(loyaltyDir);

                // Timing starts after setup, so the reported duration covers the packet loop only.
                DateTime start = DateTime.Now;

                do
                {
                    if (IsTerminated)
                        throw new AbortException(CultureStrings.OperationAborted);

                    // Example: stored sum number 100, account number 350, packetSize 100. The
                    // ranges are 101..201, 202..302 and 303..350, where the last end is clamped to
                    // the account number.
                    long updateNumTo = updateNumFrom + packetSize;
                    if (updateNumTo > currAccUpdateNum)
                        updateNumTo = currAccUpdateNum;

                    //каждая пачка в своей транзакции
                    processedCount += ProcessAccount(loyaltyDir, updateNumFrom, updateNumTo);

                    SendInfo(String.Format(CultureStrings.ClientSumProcessing, processedCount));

                    // Reaching the clamped end means every pending update number has been covered.
                    if (updateNumTo == currAccUpdateNum)
                        break;

                    // The next range starts just past the committed end, so ranges never overlap.
                    updateNumFrom = updateNumTo + 1;

                    //подсчет пакетов. если вышли за ограничение пачек - выход
                    currentPacketNum++;
                    // Example with maxPacketsCount 2: after packet 1 the counter is 2 and the loop
                    // goes on; after packet 2 it is 3 and the loop stops. Committed ranges remain,
                    // and the next run continues from there.
                    if (currentPacketNum > maxPacketsCount && maxPacketsCount != 0)
                    {
                        Log.Write(CultureStrings.ClientSumMaxPacketsExceed, Log.MessageType.Warning, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.MasProcPacketsLimitExceed));
                        break;
                    }

                } while (true);

                TimeSpan dif = DateTime.Now - start;
                string resultStr = String.Format(CultureStrings.ClientSumProcessingFinished, processedCount, dif.Hours, dif.Minutes, dif.Seconds);
                if (processedCount > 0)
                    Log.Write(resultStr, Log.MessageType.Information, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.SubscriptionTransProcBeg));

                SendInfo(resultStr);
            }

            catch (AbortException)
            {
                // Rethrown before the generic handler so the caller sees the termination. Any open
                // packet transaction has already been rolled back in ProcessAccount.
                throw;
            }
            //глобальная обработка
            catch (Exception ex)
            {
                // Every other error ends the run here without reaching the caller. Packets
                // committed before the error stay committed.
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.ProcessingServer.PCErrorProcessingData));
                SendInfo(ex.Message);
            }
        }

        /// <summary>
        /// Handles one update-number range for all loyalty clubs in a single transaction and
        /// returns the number of account rows written. A row returned for several clubs is counted
        /// once per club.
        /// </summary>
        private int ProcessAccount(DataTable loyaltyDir, long updateNumFrom, long updateNumTo)
        {
            int processedCount = 0;

            //присоединяем параметры запроса счетов в пачке
            PrepQuery testAccountQuery = AccountQueryBuilder.GetAccountsForClntSumByUpdateNumQuery();
            // Both bounds stay the same for every club query in this packet; only the account type
            // parameters change per club.
            testAccountQuery.Parameters["UpdateNumFromParam"].ParamValue = updateNumFrom;
            testAccountQuery.Parameters["UpdateNumToParam"].ParamValue = updateNumTo;

            //запрос на установку updateNum в справочнике сумм
            PrepQuery newClientSumUpdateNumQuery = SystemQueryBuilder.SetPCDataSyncDirsUpdateNumQuery();
            // Only the directory name is set here. The update number is filled in after all clubs
            // succeed, so progress is saved together with the sums.
            newClientSumUpdateNumQuery.Parameters[SyncConst.PCDataSyncDirs.DirName].ParamValue = SyncConst.PCClntSum.TableName;

            //запросы для распределения информации о картах
            PrepQuery existsCardSumQuery = ClientSumSyncQueryBuilder.IsPCClientSumExistsQuery();
            // The prepared queries are reused for every account. Each use overwrites every
            // parameter it needs, so values from the previous row do not carry over.
            PrepQuery newClientSumQuery = ClientSumSyncQueryBuilder.CreatePCClientSumQuery();
            PrepQuery updateClientSumQuery = ClientSumSyncQueryBuilder.UpdatePCClientSumQuery();
            PrepQuery updateClientBonusQuery = ClientSumSyncQueryBuilder.UpdatePCClientBonusQuery();

            try
            {
                // Every write below, including the update number, commits or rolls back as one
                // unit.
                dataBase.BeginTransaction();

                foreach (DataRow r in loyaltyDir.Rows)
                {
                    int loyaltyClubID = Convert.ToInt32(r[SyncConst.LoyaltyClub.LoyaltyClubID]);
                    int accumAccountTypeID = Convert.ToInt32(r[SyncConst.LoyaltyClub.AccumAccountTypeID]);
                    int bonusAccountTypeID = Convert.ToInt32(r[SyncConst.LoyaltyClub.BonusAccountTypeID]);

                    testAccountQuery.Parameters[SyncConst.LoyaltyClub.AccumAccountTypeID].ParamValue = accumAccountTypeID;
                    testAccountQuery.Parameters[SyncConst.LoyaltyClub.BonusAccountTypeID].ParamValue = bonusAccountTypeID;

                    // Returns the accounts of this club's two account types whose update numbers
                    // fall in the current range.
                    DataTable accountDir = dataBase.GetDir(testAccountQuery, false);
                    // One timestamp per club, shared by all rows written for it.
                    string stringUpdateTime = DateTimeHelper.ToLogDate(DateTime.Now);
                    //распределяем счета по справочнику сумм по карточкам

                    foreach (DataRow accountRow in accountDir.Rows)
                    {
                        // Termination here aborts mid-packet. The catch below rolls back the whole
                        // range, so it is repeated next run.
                        if (IsTerminated)
                            throw new AbortException(CultureStrings.OperationAborted);

                        int accountTypeID = Convert.ToInt32(accountRow[SyncConst.Account.AccountTypeID]);
                        int currenyID = Convert.ToInt32(accountRow[SyncConst.Account.CurrencyID]);
                        int clntID = Convert.ToInt32(accountRow[SyncConst.Account.ClntID]);
                        decimal accountSum = Convert.ToDecimal(accountRow[SyncConst.Account.AccountSum]);

                        //проверяем наличие записи
                        existsCardSumQuery.Parameters[SyncConst.PCClntSum.ClntID].ParamValue = clntID;
                        existsCardSumQuery.Parameters[SyncConst.PCClntSum.CurrencyID].ParamValue = currenyID;
                        existsCardSumQuery.Parameters[SyncConst.PCClntSum.LoyaltyClubID].ParamValue = loyaltyClubID;

                        // A value that is null, DBNull or zero means no sum row exists yet for
                        // this client, currency and club.
                        object val = ((IMPDbCommandExecuter)dataBase).GetScalar(existsCardSumQuery);

                        //общая запись для накопления и карточки уже существует
                        if (val != null && (!(val is DBNull)) && Convert.ToInt32(val) != 0)
                        {
                            PrepQuery updateClientSumDirQuery = null;
                            //обновляем накопительные суммы
                            if (accountTypeID == accumAccountTypeID)
                            {
                                // Only the accumulation column is written, so a bonus value
                                // already stored in the row is kept.
                                updateClientSumDirQuery = updateClientSumQuery;
                                updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.Sum].ParamValue = accountSum;
                            }
                            //обновляем бонусные суммы
                            else
                            {
                                // Any account type other than the accumulation type lands here, so
                                // it is treated as the bonus account.
                                updateClientSumDirQuery = updateClientBonusQuery;
                                updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.ClntBonus].ParamValue = accountSum;
                            }
                            //общая часть
                            updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.ClntID].ParamValue = clntID;
                            updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.CurrencyID].ParamValue = currenyID;
                            updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.LoyaltyClubID].ParamValue = loyaltyClubID;
                            updateClientSumDirQuery.Parameters[SyncConst.PCClntSum.UpdateTime].ParamValue = stringUpdateTime;
                            ((IMPDbCommandExecuter)dataBase).ExecuteNonQuery(updateClientSumDirQuery);
                        }
                        //создаем запись
                        else
                        {
                            //общая часть
                            newClientSumQuery.Parameters[SyncConst.PCClntSum.ClntID].ParamValue = clntID;
                            newClientSumQuery.Parameters[SyncConst.PCClntSum.CurrencyID].ParamValue = currenyID;
                            newClientSumQuery.Parameters[SyncConst.PCClntSum.LoyaltyClubID].ParamValue = loyaltyClubID;
                            newClientSumQuery.Parameters[SyncConst.PCClntSum.UpdateTime].ParamValue = stringUpdateTime;
                            // New rows start with update number 0 and are not marked deleted.
                            newClientSumQuery.Parameters[SyncConst.UpdateNumField].ParamValue = 0;
                            newClientSumQuery.Parameters[SyncConst.DelFlagField].ParamValue = 0;

                            //для накопления
                            if (accountTypeID == accumAccountTypeID)
                            {
                                // The column for the other account type starts at 0. A later
                                // account of that type in the same or a later range fills it
                                // through the update branch.
                                newClientSumQuery.Parameters[SyncConst.PCClntSum.Sum].ParamValue = accountSum;
                                newClientSumQuery.Parameters[SyncConst.PCClntSum.ClntBonus].ParamValue = 0;
                            }
                            //для карточки
                            else
                            {
                                newClientSumQuery.Parameters[SyncConst.PCClntSum.Sum].ParamValue = 0;
                                newClientSumQuery.Parameters[SyncConst.PCClntSum.ClntBonus].ParamValue = accountSum;
                            }
                            ((IMPDbCommandExecuter)dataBase).ExecuteNonQuery(newClientSumQuery);
                        }
                        // Counts every account row written, whether inserted or updated.
                        processedCount++;

                    }
                }

                //проставляем участок обработки
                newClientSumUpdateNumQuery.Parameters[SyncConst.UpdateNumField].ParamValue = updateNumTo;
                ((IMPDbCommandExecuter)dataBase).ExecuteNonQuery(newClientSumUpdateNumQuery);

                //завершаем транзакцию
                dataBase.EndTransaction(true);

                return processedCount;
            }
            catch (Exception)
            {
                // Rolls back every club's writes and the update number for this range, then passes
                // the exception up to Process.
                dataBase.EndTransaction(false);
                throw;
            }
        }

        /// <summary>
        /// Проверка самих типов счетов по справочнику лояльности
        /// </summary>
        /// <param name="loaytyDir">Справочник типов счетов по картам к валютам</param>
        private void CheckLoyaltyDir(DataTable loaytyDir)
        {
            // Checks each club on its own and against every later club with the same currency;
            // each pair of clubs is compared once.
            IMPDbCommandExecuter cmdExec = (IMPDbCommandExecuter)dataBase;
            PrepQuery accountTypeExistsQuery = AccountQueryBuilder.GetIsAccountTypeAliveQuery();

            for (int i = 0; i < loaytyDir.Rows.Count; i++)
            {
                int currencyID = Convert.ToInt32(loaytyDir.Rows[i][SyncConst.LoyaltyClub.CurrencyID]);

                // Nullable so that a type that fails the existence check can be marked null and
                // left out of the comparisons below.
                int? accumAccountType = Convert.ToInt32(loaytyDir.Rows[i][SyncConst.LoyaltyClub.AccumAccountTypeID]);
                int? bonusAccountType = Convert.ToInt32(loaytyDir.Rows[i][SyncConst.LoyaltyClub.BonusAccountTypeID]);

                //проверка на существования типов счетов для накопления
                accountTypeExistsQuery.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = accumAccountType.Value;
                object val = cmdExec.GetScalar(accountTypeExistsQuery);
                // A missing, DBNull or zero answer means the account type is not active, so this
                // club's accumulation type takes part in no further check.
                if (val == null || val is DBNull || Convert.ToInt32(val) == 0)
                    accumAccountType = null;

                //проверка на существования типов счетов для карточек
                accountTypeExistsQuery.Parameters[SyncConst.AccountType.AccountTypeID].ParamValue = bonusAccountType.Value;
                val = cmdExec.GetScalar(accountTypeExistsQuery);
                if (val == null || val is DBNull || Convert.ToInt32(val) == 0)
                    bonusAccountType = null;

                //проверка на равенство типов
                if (accumAccountType.HasValue && bonusAccountType.HasValue && accumAccountType == bonusAccountType)
                    throw new ProcessingException(String.Format(
                        CultureStrings.BonusAndAccumAccountTypeTheSame,
                        loaytyDir.Rows[i][SyncConst.LoyaltyClub.LoyaltyClubName]));

                // Only later rows are scanned. The two checks below test both directions, so each
                // pair needs only one visit.
                for (int j = i + 1; j < loaytyDir.Rows.Count; j++)
                {
                    // Conflicts only count within one currency. Clubs in different currencies may
                    // share account types.
                    if (Convert.ToInt32(loaytyDir.Rows[j][SyncConst.LoyaltyClub.CurrencyID]) == currencyID)
                    {
                        int accumAccountType1 = Convert.ToInt32(loaytyDir.Rows[j][SyncConst.LoyaltyClub.AccumAccountTypeID]);
                        int bonusAccountType1 = Convert.ToInt32(loaytyDir.Rows[j][SyncConst.LoyaltyClub.BonusAccountTypeID]);

                        //проверка на использоване для двух карточек
                        if (accumAccountType.HasValue && accumAccountType == bonusAccountType1)
                            throw new ProcessingException(String.Format(
                            CultureStrings.AccumIsBonusAccountType,
                            loaytyDir.Rows[i][SyncConst.LoyaltyClub.LoyaltyClubName],
                            loaytyDir.Rows[j][SyncConst.LoyaltyClub.LoyaltyClubName]));

                        // Example: club A with bonus type 5 and club B with accumulation type 5 in
                        // the same currency would make type 5 count both as a bonus and as an
                        // accumulation, so the run stops.
                        if (bonusAccountType.HasValue && bonusAccountType == accumAccountType1)
                            throw new ProcessingException(String.Format(
                            CultureStrings.BonusIsAccumAccountType,
                            loaytyDir.Rows[i][SyncConst.LoyaltyClub.LoyaltyClubName],
                            loaytyDir.Rows[j][SyncConst.LoyaltyClub.LoyaltyClubName]));
                    }
                }
            }
        }
    }
}
