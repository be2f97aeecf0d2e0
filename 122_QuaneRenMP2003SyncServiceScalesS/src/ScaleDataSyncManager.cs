/*
 * Runs one background worker that handles data upload and download for all scales. Once Resume
 * sets a cycle going, the worker opens a database connection and builds or refreshes a table of
 * per-scale sync items keyed by scale ID. It then starts every eligible scale and polls every two
 * seconds until none is still running. Each ScaleDataSync reports progress and errors through
 * event handlers that write into the table, and GetScaleInfo reads the table back; every access to
 * it takes a lock on syncItemsList. PostCommand queues command-driven runs that the worker picks
 * up, and the polling loop also emails a list of failing scales.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net.Mail;
using System.Text;
using System.Threading;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ScaleManager.Domain;
using QuaneRen.MP2003.ScaleManager.Globals;
using Scale = QuaneRen.MP2003.ScaleManager.Domain.Scale;

namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {
    /// <summary>Менеджер, управляющий выгрузкой/загрузкой данных для всех весов.</summary>
    internal class ScaleDataSyncManager : RoleInfo {
        /// <summary>
        /// Mutable per-scale state read and written under the syncItemsList lock. It holds the
        /// latest info and error text and error number, SyncCycle (whether the scale takes part in
        /// the current cycle) and HasSyncCmd (whether a command run is pending).
        /// </summary>
        private class SyncItem {
            private ScaleDataSync scaleDataSync;
            private string infoMsg;
            private string errorMsg;
            private int errorNum;
            private bool syncCycle;
            private bool hasSyncCmd;
            /// <summary>
            /// Starts at 0. OnSyncError adds one for each connection error, and
            /// ProcessFailedConnections resets it to 0 once it reaches scaleHaltReloadCycles.
            /// </summary>
            private int numFailedConnections;

            public SyncItem(ScaleDataSync scaleDataSync, string infoMsg, string errorMsg,
                            int errorNum, bool syncCycle, bool hasSyncCmd) {
                this.scaleDataSync = scaleDataSync;
                this.infoMsg = infoMsg;
                this.errorMsg = errorMsg;
                this.errorNum = errorNum;
                this.syncCycle = syncCycle;
                this.hasSyncCmd = hasSyncCmd;
            }
            public ScaleDataSync ScaleDataSync { get { return scaleDataSync; } }
            public string InfoMsg { get { return infoMsg; } set { infoMsg = value; } }
            public string ErrorMsg { get { return errorMsg; } set { errorMsg = value; } }
            public int ErrorNum { get { return errorNum; } set { errorNum = value; } }
            public bool SyncCycle { get { return syncCycle; } set { syncCycle = value; } }
            public bool HasSyncCmd { get { return hasSyncCmd; } set { hasSyncCmd = value; } }
            public int NumFailedConnections { get { return numFailedConnections; } set { numFailedConnections = value; } }
        }

        /// <summary>
        /// Set by FillSyncItems on success and cleared by ReleaseSyncItems, so the next cycle after
        /// a release reads the scale list from the database again.
        /// </summary>
        private bool mgrPrepared;

        /// <summary>
        /// Taken by Start, Stop and SyncScales, so a command batch never overlaps starting or
        /// stopping the worker.
        /// </summary>
        private object guardStartStop = new object();
        /// <summary>
        /// Raised by Resume and lowered by the worker when a cycle ends or fails; while it is false
        /// the worker idles in one-second steps.
        /// </summary>
        private bool inCycle;

        private bool collectScalesStat;

        private int systemID;
        /// <summary>
        /// Milliseconds (30 s) the worker waits after a failed cycle before checking inCycle again.
        /// </summary>
        private int errorTimeout = 30 * 1000;
        private bool isSyncManual;

        /// <summary>
        /// Threshold for NumFailedConnections; 0 turns off ProcessFailedConnections.
        /// </summary>
        private int scaleHaltReloadCycles;

        private Thread syncThread;
        /// <summary>
        /// Maps an int scale ID to its SyncItem; the table itself is also the lock object for all
        /// per-scale state.
        /// </summary>
        private Hashtable syncItemsList = new Hashtable();

        /// <summary>
        /// Set by Stop and checked by the worker loops and by Sleep, so waits end within about 50
        /// ms of a stop request.
        /// </summary>
        private bool isTerminated;
        private delegate void PostCommandDelegate(ScaleSyncCmdItem[] scalesList);

        private ScaleMailMessageParams scaleMailMessageParams;
        private DateTime nextScaleMailSendTime;
        /// <summary>
        /// Holds the IDs of scales that had a positive error number at the last mail check; the
        /// values are always null.
        /// </summary>
        private Dictionary<int, object> problemScalesToSendByMail = new Dictionary<int, object>();

        public ScaleDataSyncManager()
            : base(RoleType.ScaleManager) {
        }

        #region Public methods
        /// <summary>
        /// Запуск обработки.
        /// <param name="isSyncManual">Признак сихронизации по команде.</param>
        /// <param name="scaleHaltReloadCycles">Кол-во циклов без подключения до 
        /// остановки потока весов и его перезагрузки. Если равен 0, то режим не работает.</param>
        /// <param name="systemID">Код системы</param>
        /// <param name="collectScalesStat">Признак сбора статистики работы весов.</param>
        /// <param name="scaleMailMessageParams">Параметры отправки сообщений о проблемах.</param>
        /// </summary>
        public void Start(bool isSyncManual, int scaleHaltReloadCycles, int systemID, bool collectScalesStat,
                          ScaleMailMessageParams scaleMailMessageParams) {
            lock (guardStartStop) {
                // A second Start while the worker thread is alive throws instead of creating
                // another thread.
                if (IsRunning) {
                    MPException ex = new MPException(CultureStrings.ScaleDataSyncMgrAlreayStarted);
                    throw ex;
                }

                Log.Write(CultureStrings.ScaleDataSyncMgrStarting, Log.MessageType.Info, LogInfoMessage);
                this.isSyncManual = isSyncManual;
                this.scaleHaltReloadCycles = scaleHaltReloadCycles;
                this.systemID = systemID;
                this.collectScalesStat = collectScalesStat;
                this.scaleMailMessageParams = scaleMailMessageParams;
                isTerminated = false;
                inCycle = false;
                // Without new problems, the first periodic mail can go no earlier than SendPause
                // minutes after start.
                nextScaleMailSendTime = DateTime.Now;
                if (scaleMailMessageParams != null) {
                    nextScaleMailSendTime += TimeSpan.FromMinutes(scaleMailMessageParams.SendPause);
                }
                // Every scale found with an error at the first check counts as new against this
                // empty set, so that check sends a mail at once.
                problemScalesToSendByMail = new Dictionary<int, object>();

                syncThread = new Thread(Execute);
                // A background thread does not keep the process alive on shutdown.
                syncThread.IsBackground = true;
                syncThread.Start();
                Log.Write(CultureStrings.ScaleDataSyncMgrStarted, Log.MessageType.Info, LogInfoMessage);
            }
        }

        /// <summary>
        /// Остановка обработки.
        /// </summary>
        public void Stop() {
            // Holds guardStartStop while polling every 100 ms for the worker to exit. The worker
            // stops running scales and releases the table on its way out, and a pending SyncScales
            // call waits here and then finds the manager stopped.
            lock (guardStartStop) {
                if (!IsRunning) return;

                Log.Write(CultureStrings.ScaleDataSyncMgrStopping, Log.MessageType.Info, LogInfoMessage);
                isTerminated = true;
                while (IsRunning) {
                    Thread.Sleep(100);
                }
                Log.Write(CultureStrings.ScaleDataSyncMgrStopped, Log.MessageType.Info, LogInfoMessage);
            }
        }

        /// <summary>Признак запуска обработки</summary>
        public bool IsRunning {
            get {
                return syncThread != null && syncThread.IsAlive;
            }
        }

        /// <summary>Призак выполнения цикла.</summary>
        public bool InCycle { get { return inCycle; } }

        /// <summary>Возобновление цикла.</summary>
        public void Resume() {
            // Only raises the flag; the idle worker notices it within about a second.
            inCycle = true;
        }

        /// <summary>Раннее прерывание цикла.  Останавливает загрузку/выгрузку данных для всех весов.</summary>
        public void BreakSyncAsync() {
            // Asks every scale to stop without waiting; the worker's polling loop then ends the
            // cycle once no scale is running.
            StopSyncAsync();
        }

        /// <summary>Выполняет указанную команду.</summary>
        /// <param name="cmdParam">Параметры команды.</param>
        public void PostCommand(Hashtable cmdParam) {
            // Only the ScaleSyncCmd key is handled and other keys are ignored. SyncScales runs
            // asynchronously through the delegate, and the callback calls EndInvoke to complete
            // the call.
            if (cmdParam.ContainsKey(SyncCommands.ScaleSyncCmd)) {
                PostCommandDelegate del = SyncScales;
                ScaleSyncCmdItem[] scalesList = (ScaleSyncCmdItem[])cmdParam[SyncCommands.ScaleSyncCmd];
                AsyncCallback cb = delegate(IAsyncResult ar) { del.EndInvoke(ar); };
                del.BeginInvoke(scalesList, cb, null);
            }
        }

        /// <summary>Возвращает информацию о работе всех весов.</summary>
        /// <returns>Хэш где ключ это код Весов, а  ScaleInfo</returns>
        public Hashtable GetScaleInfo() {
            // Builds a new snapshot under the lock; it is empty while the table is not filled.
            Hashtable scalesInfos = new Hashtable();
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem) dictionaryEntry.Value;
                    int scaleId = syncItem.ScaleDataSync.Scale.ScaleID;
                    ScaleInfo scaleInfo = new ScaleInfo(scaleId, syncItem.InfoMsg, syncItem.ErrorMsg, syncItem.ErrorNum,
                                                        syncItem.ScaleDataSync.Scale.LastSyncTime);
                    scalesInfos[scaleId] = scaleInfo;
                }
            }
            return scalesInfos;
        }

        /// <summary>Проверяет статус загрузки/выгрузки для указанных весов.</summary>
        /// <param name="scaleID">Код весов</param>
        /// <returns>True - если обработка запущена для указанных весов.</returns>
        public bool IsScaleRunning(int scaleID) {
            // Returns false when the manager is stopped or the ID is not in the table.
            if (!IsRunning) return false;
            lock (syncItemsList) {
                if (!syncItemsList.ContainsKey(scaleID)) return false;
                SyncItem syncItem = (SyncItem)syncItemsList[scaleID];
                return syncItem.ScaleDataSync.IsRunning;
            }
        }

        /// <summary>Признак инициализации менеджера.</summary>
        public bool IsScaleSyncManagerPrepared {
            get {
                // Reports prepared only while the worker thread is alive.
                if (!IsRunning) return false;
                return mgrPrepared;
            }
        }
        #endregion

        /// <summary>
        /// Each pass of the outer loop is one cycle with its own connection, closed in the finally.
        /// The steps run in this order: clear stored errors once, fill the table if needed, apply
        /// the failed-connection rule, reload scales, then start them. The inner loop sends mail
        /// and starts pending commands until no scale is running.
        /// </summary>
        private void Execute() {
            try {
                bool firstInit = true;
                while (!isTerminated) {
                    // Засыпаем, если не выполняется
                    if (!inCycle) {
                        Sleep(1000);
                        continue;
                    }

                    IMPDataBase mpDatabase = null;
                    try {
                        try {
                            mpDatabase = new MPBaseMediator();
                            mpDatabase.Open(null, false, false);
                            // firstInit is cleared only after ClearScalesError succeeds, so a
                            // failed Open retries the clearing in the next cycle.
                            if (firstInit) {
                                ClearScalesError(mpDatabase);
                                firstInit = false;
                            }

                            // Если не была инициализирована, значит придется
                            // перечитать из БД заново. Это необходимо сделать после того,
                            // как весы появились в БД, после включения режима синхронизации
                            if (!mgrPrepared) {
                                FillSyncItems(mpDatabase);
                            }

                            // Обновляем кол-во неуспешных подключений для всех весов
                            if (!isSyncManual && scaleHaltReloadCycles > 0) {
                                // Runs before ReloadScales so that the status it writes is read
                                // back by the reload in the same cycle.
                                ProcessFailedConnections(mpDatabase);
                            }

                            // Перезачитываем в любом режиме (автоматическом, по команде)
                            ReloadScales(mpDatabase);

                            StartSync(mpDatabase);
                            while (true) {
                                SendScaleMailMessageIfNeeded();
                                RunCommandIfNeeded(mpDatabase);
                                // A cycle in which no scale started ends at the first check.
                                if (!HasRunningScales) {
                                    inCycle = false;
                                    break;
                                }
                                if (isTerminated) {
                                    // Waits for all scales to finish before leaving; the finally
                                    // blocks then close the connection and release the table.
                                    StopSync();
                                    inCycle = false;
                                    return;
                                }

                                // Засыпаем, чтобы не загружать процессор.
                                // На загрузку/выгрузку данных это никак не влияет.
                                Sleep(2000);
                            }
                        }
                        catch(ThreadAbortException abortEx) {
                            // The runtime raises a ThreadAbortException again at the end of the
                            // catch, so the outer handler logs it too and the thread ends.
                            Log.Write(abortEx, null);
                        }
                        catch (Exception ex) {
                            if (mpDatabase != null) mpDatabase.Close();
                            inCycle = false;
                            Log.Write(ex, LogInfoError);
                            // After a failure the worker waits errorTimeout before the next cycle;
                            // Sleep returns early on Stop.
                            Sleep(errorTimeout);
                        }
                    }
                    finally {
                        inCycle = false;
                        if (mpDatabase != null) mpDatabase.Close();
                    }
                }
            }
            catch (ThreadAbortException abortEx) {
                Log.Write(abortEx, null);
            }
            catch (Exception ex) {
                Log.Write(ex, LogInfoError);
            }
            finally {
                // Runs on every exit of the worker, unsubscribing the handlers and marking the
                // manager unprepared.
                ReleaseSyncItems();
            }
        }

        /// <summary>
        /// Очищает ошибки весов для предотвращения оповещения докторов
        /// о проблемах с весами, которые были не связаны с соединением.
        /// </summary>
        /// <param name="mpDatabase">База данных</param>
        private void ClearScalesError(IMPDataBase mpDatabase) {
            QueryParamCollection paramList = new QueryParamCollection();
            // The update has no WHERE clause, so every scale row gets error number 0 and empty
            // error text before FillSyncItems copies them into the items.
            string query = string.Format("update {0} set {1}=0, {2}=''",
                                         SyncConst.Scale.TableName, SyncConst.Scale.ErrorNum,
                                         SyncConst.Scale.ScaleError);
            PrepQuery updateQuery = new PrepQuery(query, paramList);
            IMPDbCommandExecuter executer = mpDatabase;
            executer.ExecuteNonQuery(updateQuery);
        }

        /// <summary>
        /// Заполняет таблицу синхронизации.
        /// </summary>
        /// <param name="mpDatabase">База данных</param>
        private void FillSyncItems(IMPDataBase mpDatabase) {
            // Rebuilds the table: it unsubscribes the old items, then creates a Scale and
            // ScaleDataSync for each row and subscribes the three handlers. SyncCycle and
            // HasSyncCmd start false until ReloadScales or SyncScales set them. On any failure the
            // table is emptied and mgrPrepared stays false, so the next cycle retries, and the
            // exception is rethrown.
            lock (syncItemsList) {
                ReleaseSyncItems();
                syncItemsList.Clear();
                try {
                    DataTable dt = mpDatabase.GetDir(SyncConst.Scale.TableName);
                    foreach (DataRow dr in dt.Rows) {
                        int scaleId = Convert.ToInt32(dr[SyncConst.Scale.ScaleID]);
                        Scale scale = new Scale(mpDatabase, scaleId);
                        ScaleDataSync scaleDataSync = new ScaleDataSync(scale);
                        scaleDataSync.SyncFinished += OnSyncFinished;
                        scaleDataSync.SyncInfo += OnSyncInfo;
                        scaleDataSync.SyncError += OnSyncError;

                        SyncItem syncItem = new SyncItem(scaleDataSync, string.Empty, scale.ScaleError, scale.ErrorNum, false, false);
                        // A repeated scale ID replaces the earlier entry.
                        syncItemsList[scaleId] = syncItem;
                    }
                    mgrPrepared = true;
                }
                catch (Exception) {
                    ReleaseSyncItems();
                    syncItemsList.Clear();
                    throw;
                }
            }
        }

        /// <summary>Освобождает таблицу синхронизации.</summary>
        private void ReleaseSyncItems() {
            // Monitor locks are re-entrant, so callers that already hold syncItemsList
            // (FillSyncItems) can call this.
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    syncItem.ScaleDataSync.SyncFinished -= OnSyncFinished;
                    syncItem.ScaleDataSync.SyncInfo -= OnSyncInfo;
                    syncItem.ScaleDataSync.SyncError -= OnSyncError;
                }
                syncItemsList.Clear();
                mgrPrepared = false;
            }
        }

        /// <summary>Останавливает синхронизацию для указанных весов.</summary>
        private void StopScale(int scaleID) {
            // Asks the scale to stop under the lock, then waits outside it, polling once a second
            // until IsScaleRunning reports false.
            lock (syncItemsList) {
                if (!syncItemsList.ContainsKey(scaleID)) return;
                SyncItem syncItem = (SyncItem)syncItemsList[scaleID];
                syncItem.ScaleDataSync.AsyncStop();
            }
            while (IsScaleRunning(scaleID)) {
                Sleep(1000);
            }
        }

        /// <summary>
        /// Запускает загрузку для весов по команде (если в этом есть необходимость).
        /// </summary>
        /// <param name="mpDatabase">База данных.</param>
        private void RunCommandIfNeeded(IMPDataBase mpDatabase) {
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    // A scale is started only when it is idle, active, in the cycle and has a
                    // pending command. The flag is cleared first so the command runs once; an
                    // exception from Start is not caught here and ends the cycle in Execute.
                    if (!syncItem.ScaleDataSync.IsRunning &&
                        syncItem.ScaleDataSync.Scale.IsActive &&
                        syncItem.SyncCycle &&
                        syncItem.HasSyncCmd) {
                        syncItem.HasSyncCmd = false;
                        syncItem.ScaleDataSync.Start(mpDatabase, systemID, collectScalesStat);
                    }
                }
            }
        }

        /// <summary>Отправляет письмо с проблемными весами, если это необходимо</summary>
        private void SendScaleMailMessageIfNeeded() {
            // Sends when a scale gained an error since the last check or when the send time has
            // passed, and either case moves the next send time SendPeriod minutes ahead. Example:
            // with SendPeriod 60, a scale still failing an hour later causes a repeat mail, while
            // a new failure of another scale mails at once and restarts the hour.
            if (scaleMailMessageParams == null) return;
            bool problemScaleListChanged = UpdateProblemScalesListForMail();
            if (problemScaleListChanged
                || (!problemScaleListChanged && nextScaleMailSendTime <= DateTime.Now)) {
                SendProblemScalesMail();
                nextScaleMailSendTime = DateTime.Now + TimeSpan.FromMinutes(scaleMailMessageParams.SendPeriod);
            }
        }

        /// <summary>Отправляет письмо с проблемными весами.</summary>
        private void SendProblemScalesMail() {
            if (scaleMailMessageParams == null) return;

            // One line per scale with a non-zero error number; if there is none, nothing is sent,
            // though the caller still moves the next send time.
            StringBuilder problemScalesList = new StringBuilder();
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    if (syncItem.ErrorNum == 0) continue;
                    problemScalesList.Append(string.Format(CultureStrings.ProblemScaleMailFormat, syncItem.ScaleDataSync.Scale.ScaleName));
                    problemScalesList.Append(Environment.NewLine);
                }
            }

            if (problemScalesList.Length == 0) return;

            // The body is the message pattern with ProblemScalesTag replaced by the list, and each
            // receiver gets a separate mail.
            string mailText = scaleMailMessageParams.MessagePattern.Replace(
                ScaleMailMessageParams.ProblemScalesTag, problemScalesList.ToString());

            foreach (string mailTo in scaleMailMessageParams.Receivers) {
                SendProblemScalesMail(mailText, mailTo);
            }
        }

        /// <summary>Отправляет письмо с указанным текстом.</summary>
        /// <param name="messageText">Текст сообщения.</param>
        /// <param name="mailTo">Получатель</param>
        private void SendProblemScalesMail(string messageText, string mailTo) {
            try {
                // Each mail uses its own SmtpClient. Failures are logged and swallowed, so one
                // receiver's error does not stop the others or the worker.
                var mailMessage = new MailMessage(scaleMailMessageParams.Sender, mailTo) {
                    Subject = scaleMailMessageParams.Subject,
                    Body = messageText,
                };
                var smtpClient = new SmtpClient(scaleMailMessageParams.SmtpServer);
                smtpClient.Send(mailMessage);
            }
            catch (Exception ex) {
                Log.Write(ex, LogInfoError);
            }
        }

        /// <summary>Обновляет список весов для отправки письма с проблемными весами.</summary>
        /// <returns>True - если имеются новые проблемные весы.</returns>
        private bool UpdateProblemScalesListForMail() {
            // Replaces the stored set and returns true only if a scale with a positive error
            // number was absent from the previous set. Example: old {3}, now {3,5} gives true; now
            // {} gives false, because recovered scales do not count.
            Dictionary<int, object> oldProblemScalesToSendByMail = problemScalesToSendByMail;
            problemScalesToSendByMail = new Dictionary<int, object>();
            bool hasNewProblem = false;
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    if (syncItem.ErrorNum > 0) {
                        problemScalesToSendByMail.Add(syncItem.ScaleDataSync.Scale.ScaleID, null);
                    }
                }
            }
            foreach (int newProblemScaleID in problemScalesToSendByMail.Keys) {
                if (oldProblemScalesToSendByMail.ContainsKey(newProblemScaleID)) continue;
                hasNewProblem = true;
                break;
            }
            return hasNewProblem;
        }

        /// <summary>
        /// Устанавливает признак для выгрузки указанных весов.
        /// <param name="scalesList">Список весов</param>
        /// </summary>
        private void SyncScales(ScaleSyncCmdItem[] scalesList) {
            // Runs asynchronously from PostCommand under guardStartStop and needs
            // DataPrepareMonitor; if that is denied, it logs a warning and calls SetError. Unknown
            // IDs are logged and skipped, inactive scales are skipped, and busy scales are skipped
            // unless clearBefore is set. Kept scales join the cycle; without clearBefore they only
            // get the command flag. With clearBefore they are stopped, set to MasterListOnly in
            // the database and in memory, and then flagged.
            IMPDataBase mpDatabase = null;
            try {
                string infoMsg = "";
                lock (guardStartStop) {
                    if (!IsRunning) return;

                    // Установить все весов со статусом MASTER_WORK в статус MASTER_LIST_ONLY
                    if (!DataPrepareMonitor.TryLock(this)) {
                        MPException ex = new MPException(CultureStrings.SyncScalesSetStatusDenied);
                        Log.Write(ex.Message, Log.MessageType.Warning, LogInfoWarning);
                        SetError(ex);
                        return;
                    }

                    // Запрос для изменения статуса весов
                    PrepQuery updateQuery = QueryHelper.SetScaleStatusQuery();
                    // The status parameter is set once for the batch; only the scale ID changes
                    // per scale.
                    updateQuery.Parameters.SetValue(SyncConst.Scale.ScaleStatus, (int)ScaleStatus.MasterListOnly);

                    mpDatabase = new MPBaseMediator();
                    mpDatabase.Open(null, false, false);
                    IMPDbCommandExecuter executer = mpDatabase;

                    // Отправляем команды на выгрузку
                    foreach (ScaleSyncCmdItem scaleSyncCmdItem in scalesList) {
                        SyncItem syncItem;
                        lock (syncItemsList) {
                            if (!syncItemsList.ContainsKey(scaleSyncCmdItem.scaleID)) {
                                infoMsg = string.Format(CultureStrings.ScalesNotFound, scaleSyncCmdItem.scaleID);
                                Log.Write(infoMsg, Log.MessageType.Warning, LogInfoWarning);
                                continue;
                            }
                            syncItem = (SyncItem) syncItemsList[scaleSyncCmdItem.scaleID];

                            if (!syncItem.ScaleDataSync.Scale.IsActive) continue;

                            // Не подлежат обработе, если в данный момент выполняется выгрузка/загрузка
                            if (!scaleSyncCmdItem.clearBefore && syncItem.ScaleDataSync.IsRunning) continue;

                            syncItem.SyncCycle = true;
                            syncItem.InfoMsg = CultureStrings.WaitingForSyncPermition;

                            // The worker's RunCommandIfNeeded starts the scale while a cycle is
                            // polling; otherwise the flag makes ReloadScales include it in the
                            // next cycle in manual mode.
                            if (!scaleSyncCmdItem.clearBefore) {
                                syncItem.HasSyncCmd = true;
                                continue;
                            }
                        }
                        // For clearBefore, the scale is stopped outside syncItemsList: its thread
                        // reports the stop through handlers that take it. The command is set only
                        // after the status, so the worker can't restart the scale before.
                        if (syncItem.ScaleDataSync.IsRunning) StopScale(scaleSyncCmdItem.scaleID);

                        lock (syncItemsList) {
                            updateQuery.Parameters.SetValue(SyncConst.Scale.ScaleID, scaleSyncCmdItem.scaleID);
                            executer.ExecuteNonQuery(updateQuery);
                            syncItem.ScaleDataSync.Scale.ScaleStatus = ScaleStatus.MasterListOnly;
                            infoMsg = string.Format(CultureStrings.ScaleManualClearCmd, syncItem.ScaleDataSync.Scale.ScaleName);
                            syncItem.HasSyncCmd = true;
                        }
                        Log.Write(infoMsg, Log.MessageType.Info, LogInfoMessage);
                    }
                }
            }
            catch (Exception e) {
                Log.Write(e, LogInfoError);
                SetError(e);
                return;
            }
            finally {
                // The monitor is released and the connection closed on every exit path.
                DataPrepareMonitor.Release(this);
                if (mpDatabase != null) mpDatabase.Close();
            }
        }

        /// <summary>Признак выполнения синхронизации для любых весов.</summary>
        private bool HasRunningScales {
            // True when any scale's sync is running; false for an empty table.
            get {
                lock (syncItemsList) {
                    foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                        SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                        if (syncItem.ScaleDataSync.IsRunning) {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>Перезагружает весы.</summary>
        /// <param name="mpDatabase">База данных.</param>
        private void ReloadScales(IMPDataBase mpDatabase) {
            // Reads each scale again from the database, copies its error state and clears the info
            // text. In automatic mode every scale joins the cycle; in manual mode only scales with
            // a pending command do. Example: isSyncManual true and HasSyncCmd false gives
            // SyncCycle false.
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    syncItem.ScaleDataSync.Scale.Reload(mpDatabase);
                    syncItem.ErrorNum = syncItem.ScaleDataSync.Scale.ErrorNum;
                    syncItem.ErrorMsg = syncItem.ScaleDataSync.Scale.ScaleError;
                    syncItem.InfoMsg = string.Empty;
                    if (!isSyncManual || syncItem.HasSyncCmd) {
                        syncItem.SyncCycle = true;
                    }
                    else {
                        syncItem.SyncCycle = false;
                    }
                }
            }
        }

        /// <summary>Запускает выгрузку.</summary>
        private void StartSync(IMPDataBase mpDatabase) {
            // Starts each active scale in the cycle. A failing Start is logged and recorded on
            // that item only, with DefaultScaleErrorID and the prepared message, so the remaining
            // scales still start.
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    try {
                        if (syncItem.SyncCycle && syncItem.ScaleDataSync.Scale.IsActive) {
                            syncItem.ScaleDataSync.Start(mpDatabase, systemID, collectScalesStat);
                        }
                    } catch (Exception ex) {
                        Log.Write(ex, LogInfoError);
                        syncItem.ErrorNum = Scale.DefaultScaleErrorID;
                        syncItem.ErrorMsg = PrepareMessage(ex.Message);
                    }
                }
            }
        }

        /// <summary>Устанавливает флаг быстрой остановки выгрузки/загрузки.</summary>
        private void StopSyncAsync() {
            // Exceptions are logged per scale, so one failed stop request does not skip the rest.
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    try {
                        syncItem.ScaleDataSync.AsyncStop();
                    }
                    catch (Exception ex) {
                        Log.Write(ex, LogInfoError);
                    }
                }
            }
        }

        /// <summary>Выполняет ожидание окончания выгрузки.</summary>
        private void StopSync() {
            StopSyncAsync();
            // Blocks until every scale reports it is no longer running.
            while (HasRunningScales) {
                Sleep(1000);
            }
        }

        /// <summary>Засыпает на указанное время.</summary>
        /// <param name="time">Время сна.</param>
        private void Sleep(int time) {
            // Waits in 50 ms steps so a stop request is honored quickly, and returns at once if
            // termination is already set. Example: Sleep(2000) ends after about 2 s, or within
            // about 50 ms of Stop.
            DateTime cur = DateTime.Now + new TimeSpan(0, 0, 0, 0, time);
            while (!isTerminated && DateTime.Now < cur) {
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Subscribed with the other handlers but takes no action; the worker detects the end of a
        /// run by polling IsRunning.
        /// </summary>
        private void OnSyncFinished(object sender, SyncFinishedEventArgs args) {
        }

        private void OnSyncInfo(object sender, SyncInfoEventArgs args) {
            // Called from the scale's sync; IDs no longer in the table, for example after a
            // release, are ignored.
            lock (syncItemsList) {
                if (!syncItemsList.ContainsKey(args.ScaleID)) return;
                SyncItem syncItem = (SyncItem)syncItemsList[args.ScaleID];
                syncItem.InfoMsg = args.Message;
            }
        }

        private void OnSyncError(object sender, SyncErrorEventArgs args) {
            lock (syncItemsList) {
                if (!syncItemsList.ContainsKey(args.ScaleID)) return;
                SyncItem syncItem = (SyncItem)syncItemsList[args.ScaleID];
                // Keeps only the latest error; connection errors are also counted for
                // ProcessFailedConnections.
                syncItem.ErrorNum = args.ErrorNum;
                syncItem.ErrorMsg = args.Message;
                if (args.ErrorNum == Scale.ScaleConnectErrorID) {
                    syncItem.NumFailedConnections++;
                }
            }
        }

        // Обновляет кол-во не успешных подключений для всех весов

        private void ProcessFailedConnections(IMPDataBase mpDatabase) {
            // A scale whose connection-failure count has reached the threshold and is not
            // ManualSync is set to MasterListOnly in the database and in memory, and its count is
            // reset. Example: with threshold 3, three reported connection errors change the status
            // at the start of the next cycle and set the count back to 0.
            PrepQuery updateQuery = QueryHelper.SetScaleStatusQuery();
            lock (syncItemsList) {
                foreach (DictionaryEntry dictionaryEntry in syncItemsList) {
                    SyncItem syncItem = (SyncItem)dictionaryEntry.Value;
                    if (syncItem.NumFailedConnections >= scaleHaltReloadCycles
                        && syncItem.ScaleDataSync.Scale.ScaleStatus != ScaleStatus.ManualSync) {
                        updateQuery.Parameters.SetValue(SyncConst.Scale.ScaleID, syncItem.ScaleDataSync.Scale.ScaleID);
                        updateQuery.Parameters.SetValue(SyncConst.Scale.ScaleStatus, (int)ScaleStatus.MasterListOnly);
                        IMPDbCommandExecuter executer = mpDatabase;
                        lock (mpDatabase) {
                            executer.ExecuteNonQuery(updateQuery);
                        }
                        syncItem.ScaleDataSync.Scale.ScaleStatus = ScaleStatus.MasterListOnly;
                        syncItem.NumFailedConnections = 0;
                    }
                }
            }
        }
    }
}
