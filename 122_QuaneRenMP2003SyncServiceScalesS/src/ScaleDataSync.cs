/*
 * Pushes a department's pending catalogue changes from the database to one label-printing scale on
 * a background thread. Start resolves the sales area and runs Execute on its own thread. Execute
 * opens the driver and decides from the scale's stored status whether anything must be sent; it
 * may first wipe the scale and mark the map rows of live records dirty, then runs the art, tare,
 * extra-text and fast-key senders for each directory the driver lists. Each sender reads dirty
 * rows in keyed packets, writes them one by one through the driver and clears the dirty flag of
 * each row the scale accepted. Database calls lock the shared database object, and progress,
 * errors and completion go out through three events and the scale activity record.
 */
namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {

    using QuaneRen.MP2003.DataProviders;
    using QuaneRen.MP2003.Globals;
    using QuaneRen.MP2003.ScaleManager.Domain;
    using QuaneRen.MP2003.ScaleManager.Globals;

    using System;
    using System.Data;
    using System.Threading;
    using QuaneRen.Devices.Scales;
    using QuaneRen.Devices;
    using Globals = QuaneRen.Globals;

    /// <summary>
    /// Owns one Scale, its driver and a set of prepared queries; one instance syncs one scale, and
    /// Start refuses a second run while the previous thread is still alive.
    /// </summary>
    internal class ScaleDataSync : RoleInfo {

        /// <summary>
        /// Handler signatures for the three events; each args object carries the scale's ScaleID,
        /// so a listener serving several syncers can tell them apart.
        /// </summary>
        public delegate void SyncFinishedEventHandler(object sender, SyncFinishedEventArgs args);
        public delegate void SyncInfoEventHandler(object sender, SyncInfoEventArgs args);
        public delegate void SyncErrorEventHandler(object sender, SyncErrorEventArgs args);

        #region Fields

        /// <summary>
        /// Rows fetched per ReadRecords call; each sender keeps reading packets of this size until
        /// the stream reports it is finished.
        /// </summary>
        private static readonly int PacketSize = 400;
        /// <summary>
        /// Progress is reported each time the running record count reaches a multiple of this, e.g.
        /// after the 50th, 100th and 150th record, in addition to the message sent after each
        /// packet.
        /// </summary>
        private static readonly int ProgressInfoStep = 50;
	    /// <summary>
	    /// Length given to the ETXTTEXT column before property-group text is copied into the
	    /// article rows.
	    /// </summary>
	    private static readonly int ETxtMaxLen = 1024; // max number of char

        /// <summary>
        /// Alias of the department-level shelf life in the article select; when not null it
        /// replaces SHELFLIFE before the row is written.
        /// </summary>
        private static readonly string FLD_SHELFLIFEEX = "SHELFLIFEEX";

        // для определения удаленной записи в артикуле
        static readonly string FLD_DF_ART = "delflag"; // TableScaleArtEx field name
        // для определения удаленной записи в ключе артикула
        static readonly string FLD_DF_KEY = "delflagKey"; // TableScaleFixedKeysMap field name

        /// <summary>
        /// Scale being synced; its ScaleID and SDeptID parameterize nearly every query, and its
        /// ScaleStatus and LastSyncTime are updated in memory as the sync proceeds.
        /// </summary>
        private Scale scale;
        /// <summary>
        /// Cleared at the start of Execute and set by WriteRecord whenever a record ends up not
        /// sent; only when it stays false does the scale get status OK.
        /// </summary>
        private bool hadSyncError;
        /// <summary>
        /// Driver chosen by model name in the constructor; it writes rows, lists the directories to
        /// sync and raises ScaleMessage text that is forwarded as SyncInfo.
        /// </summary>
        private ILabelPrintScale scaleDrv;
        /// <summary>
        /// Background thread running Execute; IsRunning reads its liveness.
        /// </summary>
        private Thread syncThread;
        /// <summary>
        /// Stop request set by AsyncStop and polled before every record in the four senders, which
        /// then throw AbortException.
        /// </summary>
        private bool isTerminated;
        /// <summary>
        /// Shared database handle, cast to command and read-stream interfaces as needed and also
        /// used as the lock object that serializes database calls.
        /// </summary>
        private IMPDataBase mpDatabase;
        /// <summary>
        /// System and sales-area ids key the scale activity record together with ScaleID; sareaID
        /// is looked up from the scale's department in Start.
        /// </summary>
        private int systemID;
        private int sareaID;
        /// <summary>
        /// When false, activity records are still loaded but UpdateScaleActivity never writes them
        /// back.
        /// </summary>
        private bool collectScalesStat;

        // Prepared sqls
        private PrepQuery tareSelQuery;
        private PrepQuery tareMarkQuery;
        private PrepQuery txtSelQuery;
        private PrepQuery txtMarkQuery;
        private PrepQuery keysSelQuery;
        private PrepQuery keysMarkQuery;
        private PrepQuery artSelQuery;
        /// <summary>
        /// Per-article lookups that turn a tare id or a property group into the department's tare
        /// number and weight, or text number and text.
        /// </summary>
        private PrepQuery selTareByIDQuery;
        private PrepQuery selETxtByGrpIDQuery;
        private PrepQuery artMarkQuery;
        private PrepQuery setScaleStatusQuery;
        private PrepQuery setScaleErrorQuery;
        private PrepQuery setSyncDateQuery;
        /// <summary>
        /// Set the map rows of live records dirty after the scale is wiped, so the send passes that
        /// follow reload them.
        /// </summary>
        private PrepQuery setArtMapDirtyQuery;
        private PrepQuery setTareMapDirtyQuery;
        private PrepQuery setETxtMapDirtyQuery;
        private PrepQuery setKeysMapDirtyQuery;
        /// <summary>
        /// Read the activity record and resolve the sales area of the scale's department.
        /// </summary>
        private PrepQuery loadScaleActivityQuery;
        private PrepQuery loadSareaBySDeptIDQuery;
        #endregion Fields
        #region Constructors

        /// <summary>
        /// Builds the driver and all prepared queries once; parameter values are set on these
        /// shared query objects before each execution, which is why one instance must not run two
        /// syncs at the same time.
        /// </summary>
        public ScaleDataSync(Scale scale) : base(RoleType.ScaleSyncer) {
            this.scale = scale;

            this.scaleDrv = ScalesLoader.GetScale(scale.ScaleModelName);
            CreateQueries();
        }

        #endregion Constructors
        #region Events

        public event SyncFinishedEventHandler SyncFinished;

        public event SyncInfoEventHandler SyncInfo;

        public event SyncErrorEventHandler SyncError;

        #endregion Events
        #region Methods
        #region Public

        /// <summary>
        /// Stores the run settings, resolves the sales area, initializes the shared activity schema
        /// and starts Execute on a background thread, so the call returns without waiting for the
        /// sync.
        /// </summary>
        public void Start(IMPDataBase mpDatabase, int systemID, bool collectScalesStat) {
            // A live thread means a sync is still using the shared query objects and the driver.
            if (this.IsRunning == true) {
                string msg = string.Format(CultureStrings.ScaleSyncIsRunning, scale.ScaleName);
                throw new MPException(msg);
            }
            // These must be set before LoadSareaID, which queries through this.mpDatabase.
            this.mpDatabase = mpDatabase;
            this.systemID = systemID;
            this.collectScalesStat = collectScalesStat;
            // Throws MPException when the department has no sales area; this happens before any
            // subscription or thread exists.
            this.sareaID = LoadSareaID();

            // Cleared before the thread starts so a stop requested during an earlier run does not
            // abort this one.
            this.isTerminated = false;
            // The check runs under the static guard so two syncers starting at once cannot both
            // see the schema as uninitialized.
            lock (ScaleActivity.Guard) { // make it one time for all threads
                if (!ScaleActivity.IsInitialized) {
                    ScaleActivity.SetSchema(mpDatabase.GetDirSchema(SyncConst.ScaleActivity.TableName));
                }
            }
            
            // Subscribing before the thread starts lets messages raised while Execute opens the
            // port reach SyncInfo; if creating or starting the thread throws, the handler is
            // removed again and the exception rethrown.
            this.scaleDrv.ScaleMessage += new ScaleMessageEventHandler(this.OnScaleMessage);
            try {
                this.syncThread = new Thread(Execute);
                // A background thread does not keep the process alive when the foreground threads
                // end.
                this.syncThread.IsBackground = true;
                this.syncThread.Start();
            } catch (Exception) {
                this.scaleDrv.ScaleMessage -= new ScaleMessageEventHandler(this.OnScaleMessage);
                throw;
            }
        }

        /// <summary>
        /// Requests a stop without waiting: the thread runs on until the next per-record check in a
        /// sender throws AbortException, so IsRunning can stay true for a while after this returns.
        /// Does nothing if no sync is running.
        /// </summary>
        public void AsyncStop() {
            if (this.IsRunning == false) {
                return;
            }

            this.isTerminated = true;
            // Detaching here stops driver messages from showing up as SyncInfo while the thread
            // winds down; the next Start attaches the handler again.
            this.scaleDrv.ScaleMessage -= new ScaleMessageEventHandler(this.OnScaleMessage);
        }

        public bool IsRunning {
            get {
                // False before the first Start and again once Execute has returned.
                return this.syncThread != null && this.syncThread.IsAlive;
            }
        }

        /// <summary>
        /// Scale that will be synchronized.
        /// </summary>
        public Scale Scale {
            get {
                return scale;
            }
        }

        #endregion Public

        #region Commands

        /// <summary>
        /// Sends dirty articles of the scale's department, first the deleted ones (DelFlag 1) and
        /// then the live ones (DelFlag 0). Each pass reads packets of up to PacketSize rows ordered
        /// by ARTNUM, asking for ARTNUM greater than the last one seen and starting at -1; if the
        /// first packet ends at ARTNUM 812, the next query asks for ARTNUM &gt; 812. Each row is
        /// enriched with tare, text, shelf life and key data, written through WriteRecord and
        /// marked clean if accepted.
        /// </summary>
        private void SendArt() {
            string msg = "";

            int artNum;     // Номер артикула.
            int recCount = 0;
            int notSentRecCount = 0;
            DateTime sendStart = DateTime.Now;

            // The database object implements both interfaces: cmd runs the lookups and updates,
            // output streams the paged select.
            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter) this.mpDatabase;
            IMPDataBaseReadStream output = (IMPDataBaseReadStream)this.mpDatabase;

            // Scale and department parameters stay fixed for the whole call; only the DelFlag,
            // ArtNum, tare, text and ArtCode values change per pass, packet or row.
            artMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleArtMap.ScaleID, this.scale.ScaleID);
            artSelQuery.Parameters.SetValue(
                    SyncConst.ScaleArtMap.ScaleID, this.scale.ScaleID);
            artSelQuery.Parameters.SetValue(
                    SyncConst.ScaleArtEx.SDeptID, this.scale.SDeptID);
            selTareByIDQuery.Parameters.SetValue(
                    SyncConst.ScaleTareEx.SDeptID, this.scale.SDeptID);
            selETxtByGrpIDQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtEx.SDeptID, this.scale.SDeptID);
            
            for (int i = 0; i < 2; i++) { // Doing it twice - to delete and to add.
                // Each pass restarts the key at -1 so it covers every article number; recCount and
                // notSentRecCount are not reset and total both passes.
                artNum = -1;
                bool isFinished = false;
                if (i == 0) {
                    this.artSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
                } else {
                    this.artSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);
                }
                // Ends when ReadRecords reports the stream finished; an empty packet leaves artNum
                // unchanged.
                do {
                    this.artSelQuery.Parameters.SetValue(
                            SyncConst.ScaleArtEx.ArtNum, artNum);

                    DataTable data = null;

                    // Open, read and finish stay inside one lock so no other thread that locks the
                    // same database object can issue a command while the stream is open;
                    // FinishReading runs even if reading throws.
                    lock (this.mpDatabase) {
                        try {
                            output.OpenReadStream(this.artSelQuery);

                            data = output.ReadRecords(PacketSize, out isFinished);
                        } finally {
                            output.FinishReading();
                        }
                    }

                    // The table name is what the driver and FormatRowError see; it matches the
                    // directory name Execute checks before calling this method.
                    data.TableName = "SCALEART";

                    // to set ETXT and SHELFLIFE size
                    data.Columns["TAREWEIGHT"].ReadOnly = false;
                    // TAREWEIGHT and ETXTTEXT come from constants in the select and SHELFLIFE may
                    // be replaced, and all three are assigned in the row loop, so they are made
                    // writable; ETXTTEXT is widened to ETxtMaxLen characters to take the
                    // property-group text.
                    data.Columns["ETXTTEXT"].ReadOnly = false;
                    data.Columns["SHELFLIFE"].ReadOnly = false;
                    data.Columns["ETXTTEXT"].MaxLength = ETxtMaxLen;

                    // Rows arrive in ascending ARTNUM order because the select sorts by it.
                    foreach (DataRow row in data.Rows) {
                        // Checked before each record, so a stop request takes effect after at most
                        // one more WriteRecord call; the exception unwinds to Execute.
                        if (isTerminated == true) {
                            throw new AbortException();
                        }

                        // recCount is zero only before the first record of this call, so the start
                        // message is logged once and only when there is something to send.
                        if (recCount == 0) {
                            msg = string.Format(CultureStrings.ScaleDirSending, "SCALEART", scale.ScaleName);
                            Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);

                            msg = string.Format(CultureStrings.ScaleDirInfoSending, "SCALEART");
                            this.SendSyncInfo(msg);
                        }

                        // A department-level shelf life from the art extension takes precedence
                        // over the article's own value; a null one keeps SHELFLIFE as selected.
                        if (!(row[FLD_SHELFLIFEEX] is DBNull)) {
                            row["SHELFLIFE"] = row[FLD_SHELFLIFEEX];
                        }

                        // Выбор веса и имени из группы тары.
                        object tareID = row["TAREID"];
                        // TAREID holds the article's tare id here; it is replaced by the
                        // department's tare number and that tare's weight, the numbering used in
                        // the SCALETARE directory. If the department has no non-deleted tare entry
                        // for it, both are set to null.
                        if ((!(tareID is DBNull)) && tareID != null) {
                            this.selTareByIDQuery.Parameters.SetValue(
                                    SyncConst.ScaleTare.TareID, tareID);

                            DataTable tareInfo = null;

                            lock (this.mpDatabase) {
                                tareInfo = cmd.GetDir(this.selTareByIDQuery, false);
                            }

                            if (tareInfo.Rows.Count > 0) {
                                row["TAREWEIGHT"] = tareInfo.Rows[0][SyncConst.ScaleTare.TareWeight];
                                row["TAREID"] = tareInfo.Rows[0][SyncConst.ScaleTareEx.TareNum];
                            } else {
                                row["TAREWEIGHT"] = DBNull.Value;
                                row["TAREID"] = DBNull.Value;
                            }
                        }

                        // Выбор доп. текста из группы свойств.
                        object etxtID = row["ETXTID"];
                        // Same replacement for the property group: ETXTID becomes the department's
                        // extra-text number and ETXTTEXT that text, or both become null when the
                        // department has no non-deleted entry.
                        if ((!(etxtID is DBNull)) && etxtID != null) {
                            this.selETxtByGrpIDQuery.Parameters.SetValue(
                                    SyncConst.ScalePropertyGrp.PropGrpID, etxtID);

                            DataTable etxtInfo = null;

                            lock (this.mpDatabase) {
                                etxtInfo = cmd.GetDir(this.selETxtByGrpIDQuery, false);
                            }

                            if (etxtInfo.Rows.Count > 0) {
                                row["ETXTTEXT"] = etxtInfo.Rows[0][SyncConst.ScaleETxt.ETxtText];
                                row["ETXTID"] = etxtInfo.Rows[0][SyncConst.ScaleETxtEx.ETxtNum];
                            } else {
                                row["ETXTTEXT"] = DBNull.Value;
                                row["ETXTID"] = DBNull.Value;
                            }
                        }

                        // Удаленный ключ артикула
                        if (row[SyncConst.ScaleFixedKeysMap.KeyID] is DBNull
                            || Convert.ToInt32(row[FLD_DF_KEY]) == 1) {
                            // KeyID comes from the outer join with this scale's fast-key map, so
                            // it is null when the article has no key; a key row flagged deleted is
                            // sent as null as well. The null test comes first, which keeps
                            // Convert.ToInt32 from reading the null delflagKey of a missing key
                            // row.
                            row[SyncConst.ScaleFixedKeysMap.KeyID] = DBNull.Value;
                        }

                        
                        // Only accepted rows clear the Dirty flag of this article's map row for
                        // this scale; rejected rows stay dirty and are selected again on the next
                        // sync.
                        if (this.WriteRecord(row) == true) {
                            this.artMarkQuery.Parameters.SetValue(
                                    SyncConst.ScaleArtMap.ArtCode, row["ARTCODE"]);
                            lock (this.mpDatabase) {
                                cmd.ExecuteNonQuery(this.artMarkQuery);
                            }
                        } else {
                            notSentRecCount++;
                        }

                        recCount++;

                        // With 120 records this fires at 50 and 100; the message after the packet
                        // then reports 120.
                        if (recCount % ProgressInfoStep == 0) {
                            msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEART", recCount);
                            this.SendSyncInfo(msg);
                        }
                    }

                    // Cumulative count after each packet, so the last message shows the total
                    // reached across both passes.
                    msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEART", recCount);
                    this.SendSyncInfo(msg);

                    // The last row holds the highest ARTNUM of the packet, which becomes the
                    // exclusive lower bound of the next packet.
                    if (data.Rows.Count > 0) {
                        artNum = Convert.ToInt32(data.Rows[data.Rows.Count - 1]["ARTNUM"]);
                    }
                } while (!isFinished);
            }
            // Summary only when anything was processed: 120 records with 3 rejected logs 117 sent
            // and 3 not sent as a warning, while no rejections give a plain message. Hours,
            // minutes and seconds come from the elapsed time since the call began.
            if (recCount > 0) {
                TimeSpan workTime = DateTime.Now - sendStart;
                msg = string.Format(CultureStrings.ScaleDirSent,
                        "SCALEART", this.scale.ScaleName,
                        recCount, recCount - notSentRecCount, notSentRecCount,
                        workTime.Hours, workTime.Minutes, workTime.Seconds);
                if (notSentRecCount > 0) {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                } else {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);
                }
            }
            // An empty info string clears the progress text shown to listeners.
            this.SendSyncInfo("");
        }

        /// <summary>
        /// Same two-pass, keyed-packet scheme as SendArt for the department's dirty tares, paged on
        /// TAREID, which the select fills with the department tare number; rows are sent as
        /// selected, without per-row lookups.
        /// </summary>
        private void SendTare() {
            DateTime sendStart = DateTime.Now;
            string msg = "";

            int tareNum = 0;
            int recCount = 0;
            int notSentRecCount = 0;

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;
            IMPDataBaseReadStream output = (IMPDataBaseReadStream)this.mpDatabase;

            // The mark query clears Dirty on the map row whose tare id belongs to the extension
            // with this department and tare number, translating the number sent to the scale back
            // to the id.
            tareMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleTareMap.ScaleID, this.scale.ScaleID);
            tareMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleTareEx.SDeptID, this.scale.SDeptID);
            this.tareSelQuery.Parameters.SetValue(
                    SyncConst.ScaleTareMap.ScaleID, this.scale.ScaleID);
            this.tareSelQuery.Parameters.SetValue(
                    SyncConst.ScaleTareEx.SDeptID, this.scale.SDeptID);
            for (int i = 0; i < 2; i++) { // Doing it twice - to delete and to add.
                // As in SendArt, counts run across both passes while the key restarts at -1.
                tareNum = -1;
                bool isFinished = false;
                if (i == 0) {
                    this.tareSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
                } else {
                    this.tareSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);
                }
                do {
                    this.tareSelQuery.Parameters.SetValue(
                            SyncConst.ScaleTareEx.TareNum, tareNum);

                    DataTable data = null;

                    // The stream is opened, read and finished under the database lock, with
                    // FinishReading run even on failure.
                    lock (this.mpDatabase) {
                        try {
                            output.OpenReadStream(this.tareSelQuery);
                            data = output.ReadRecords(PacketSize, out isFinished);
                        } finally {
                            output.FinishReading();
                        }
                    }
                    data.TableName = "SCALETARE";

                    // Цикл по записям в передаваемом пакете. К каждой
                    // записи вывод веса группы тары.
                    foreach (DataRow row in data.Rows) {
                        if (isTerminated == true) {
                            throw new AbortException();
                        }

                        if (recCount == 0) {
                            msg = string.Format(CultureStrings.ScaleDirSending, "SCALETARE", scale.ScaleName);
                            Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);

                            msg = string.Format(
                                CultureStrings.ScaleDirInfoSending, "SCALETARE");
                            this.SendSyncInfo(msg);
                        }

                        if (this.WriteRecord(row) == true) {
                            this.tareMarkQuery.Parameters.SetValue(
                                    SyncConst.ScaleTareEx.TareNum, row["TAREID"]);
                            lock (this.mpDatabase) {
                                cmd.ExecuteNonQuery(this.tareMarkQuery);
                            }
                        } else {
                            notSentRecCount++;
                        }

                        recCount++;

                        if (recCount % ProgressInfoStep == 0) {
                            msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALETARE", recCount);
                            this.SendSyncInfo(msg);
                        }
                    }

                    msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALETARE", recCount);
                    this.SendSyncInfo(msg);

                    if (data.Rows.Count > 0) {
                        // Highest tare number in the packet, the exclusive lower bound for the
                        // next read.
                        tareNum = Convert.ToInt32(data.Rows[data.Rows.Count - 1]["TAREID"]);
                    }
                } while (!isFinished);
            }
            if (recCount > 0) {
                TimeSpan workTime = DateTime.Now - sendStart;
                msg = string.Format(CultureStrings.ScaleDirSent,
                        "SCALETARE", this.scale.ScaleName,
                        recCount, recCount - notSentRecCount, notSentRecCount,
                        workTime.Hours, workTime.Minutes, workTime.Seconds);
                if (notSentRecCount > 0) {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                } else {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);
                }
            }
            this.SendSyncInfo("");
        }

        /// <summary>
        /// Same scheme for the department's dirty extra texts: ETXTID holds the department text
        /// number and ETXTTEXT the text, both joined through the shared string id, and rows are
        /// sent as selected.
        /// </summary>
        private void SendETxt() {
            DateTime sendStart = DateTime.Now;
            string msg = "";

            int txtNum = 0;
            int recCount = 0;
            int notSentRecCount = 0;

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;
            IMPDataBaseReadStream output = (IMPDataBaseReadStream)this.mpDatabase;

            txtMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtMap.ScaleID, this.scale.ScaleID);
            txtMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtEx.SDeptID, this.scale.SDeptID);
            txtSelQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtMap.ScaleID, this.scale.ScaleID);
            txtSelQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtEx.SDeptID, this.scale.SDeptID);
            
            for (int i = 0; i < 2; i++) { // Doing it twice - to delete and to add.
                txtNum = -1;
                bool isFinished = false;
                if (i == 0) {
                    this.txtSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
                } else {
                    this.txtSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);
                }
                do {
                    this.txtSelQuery.Parameters.SetValue(
                            SyncConst.ScaleETxtEx.ETxtNum, txtNum);

                    DataTable data = null;

                    lock (this.mpDatabase) {
                        try {
                            output.OpenReadStream(this.txtSelQuery);
                            data = output.ReadRecords(PacketSize, out isFinished);
                        } finally {
                            output.FinishReading();
                        }
                    }
                    data.TableName = "SCALEETXT";

                    // Цикл по записям в передаваемом пакете.
                    foreach (DataRow row in data.Rows) {
                        if (isTerminated == true) {
                            throw new AbortException();
                        }

                        if (recCount == 0) {
                            msg = string.Format(CultureStrings.ScaleDirSending, "SCALEETXT", scale.ScaleName);
                            Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);

                            msg = string.Format(
                                CultureStrings.ScaleDirInfoSending, "SCALEETXT");
                            this.SendSyncInfo(msg);
                        }

                        if (this.WriteRecord(row) == true) {
                            // The mark query's subquery maps this text number back to its string
                            // id to find the map row to clear.
                            this.txtMarkQuery.Parameters.SetValue(
                                    SyncConst.ScaleETxtEx.ETxtNum, row["ETXTID"]);
                            lock (this.mpDatabase) {
                                cmd.ExecuteNonQuery(this.txtMarkQuery);
                            }
                        } else {
                            notSentRecCount++;
                        }

                        recCount++;

                        if (recCount % ProgressInfoStep == 0) {
                            msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEETXT", recCount);
                            this.SendSyncInfo(msg);
                        }
                    }

                    msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEETXT", recCount);
                    this.SendSyncInfo(msg);

                    if (data.Rows.Count > 0) {
                        // Highest text number in the packet, the exclusive lower bound for the
                        // next read.
                        txtNum = Convert.ToInt32(data.Rows[data.Rows.Count - 1]["ETXTID"]);
                    }
                } while (!isFinished);
            }
            if (recCount > 0) {
                TimeSpan workTime = DateTime.Now - sendStart;
                msg = string.Format(CultureStrings.ScaleDirSent,
                    "SCALEETXT", this.scale.ScaleName,
                    recCount, recCount - notSentRecCount, notSentRecCount,
                    workTime.Hours, workTime.Minutes, workTime.Seconds);
                if (notSentRecCount > 0) {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                } else {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);
                }
            }
            this.SendSyncInfo("");
        }

        /// <summary>
        /// Same two-pass scheme for this scale's dirty fast-key assignments, paged by KEYNUMBER;
        /// the local artNum holds the last key number, not an article number. Each row carries the
        /// key number, the article number it points to and the key map's delete flag, and an
        /// accepted row clears Dirty on the key map row with that key number for this scale.
        /// </summary>
        private void SendFixedKeys() {
            string msg = "";

            int artNum;
            int recCount = 0;
            int notSentRecCount = 0;
            DateTime sendStart = DateTime.Now;

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;
            IMPDataBaseReadStream output = (IMPDataBaseReadStream)this.mpDatabase;

            this.keysMarkQuery.Parameters.SetValue(
                    SyncConst.ScaleFixedKeysMap.ScaleID, this.scale.ScaleID);
            // The select joins to art extensions of this department through the article code, so
            // only keys whose article exists in the department are read.
            this.keysSelQuery.Parameters.SetValue(
                    SyncConst.ScaleFixedKeysMap.ScaleID, this.scale.ScaleID);
            this.keysSelQuery.Parameters.SetValue(
                    SyncConst.ScaleArtEx.SDeptID, this.scale.SDeptID);
            
            for (int i = 0; i < 2; i++) { // Doing it twice - to delete and to add.
                artNum = -1;
                bool isFinished = false;
                if (i == 0) {
                    this.keysSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 1);
                } else {
                    this.keysSelQuery.Parameters.SetValue(SyncConst.DelFlagField, 0);
                }
                do {
                    // The KeyID parameter is the exclusive lower bound: only keys above the last
                    // one read are selected.
                    this.keysSelQuery.Parameters.SetValue(
                            SyncConst.ScaleFixedKeysMap.KeyID, artNum);

                    DataTable data = null;

                    lock (this.mpDatabase) {
                        try {
                            output.OpenReadStream(this.keysSelQuery);
                            data = output.ReadRecords(PacketSize, out isFinished);
                        } finally {
                            output.FinishReading();
                        }
                    }
                    data.TableName = "SCALEFASTKEYS";

                    foreach (DataRow row in data.Rows) {
                        if (isTerminated == true) {
                            throw new AbortException();
                        }

                        if (recCount == 0) {
                            msg = string.Format(CultureStrings.ScaleDirSending, "SCALEFASTKEYS", scale.ScaleName);
                            Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);

                            msg = string.Format(CultureStrings.ScaleDirInfoSending, "SCALEFASTKEYS");
                            this.SendSyncInfo(msg);
                        }

                        if (this.WriteRecord(row) == true) {
                            this.keysMarkQuery.Parameters.SetValue(
                                    SyncConst.ScaleFixedKeysMap.KeyID, row["KEYNUMBER"]);
                            lock (this.mpDatabase) {
                                cmd.ExecuteNonQuery(this.keysMarkQuery);
                            }
                        } else {
                            notSentRecCount++;
                        }

                        recCount++;

                        if (recCount % ProgressInfoStep == 0) {
                            msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEFASTKEYS", recCount);
                            this.SendSyncInfo(msg);
                        }
                    }

                    msg = string.Format(CultureStrings.ScaleDirInfoSendingProcess, "SCALEFASTKEYS", recCount);
                    this.SendSyncInfo(msg);

                    if (data.Rows.Count > 0) {
                        // Highest key number in the packet, used as the next lower bound.
                        artNum = Convert.ToInt32(data.Rows[data.Rows.Count - 1]["KEYNUMBER"]);
                    }
                } while (!isFinished);
            }
            if (recCount > 0) {
                TimeSpan workTime = DateTime.Now - sendStart;
                msg = string.Format(CultureStrings.ScaleDirSent,
                        "SCALEFASTKEYS", this.scale.ScaleName,
                        recCount, recCount - notSentRecCount, notSentRecCount,
                        workTime.Hours, workTime.Minutes, workTime.Seconds);
                if (notSentRecCount > 0) {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                } else {
                    Globals.Log.Write(msg, Globals.Log.MessageType.Message, LogInfoMessage);
                }
            }
            this.SendSyncInfo("");
        }
        #endregion Commands
        #region Helpers

        /// <summary>
        /// Writes one row through the driver and returns whether the scale accepted it. A
        /// ScaleException counts as a rejection of this record: it is logged, reported and stored
        /// as the scale error, with no retry. A DeviceException leads to one reconnect and a second
        /// attempt; if that attempt also fails with a DeviceException the record is reported as not
        /// sent. Other exceptions, including any thrown by Reconnect, leave this method and end the
        /// sync in Execute.
        /// </summary>
        private bool WriteRecord(DataRow row) {
            // Local, so each record gets its own single reconnect.
            bool alreadyReconnected = false;

            do {
                try {
                    this.scaleDrv.WriteDir(row);
                    return true;
                } catch (ScaleException ex) {
                    // Marks the run as not clean so Execute will not set status OK.
                    this.hadSyncError = true;

                    string msg = this.FormatRowError(row, ex);
                    Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);

                    this.SendSyncDefaultError(this.FormatRowError(row, ex));

                    this.SetScaleError(Scale.DefaultScaleErrorID,
                            this.FormatRowError(row, ex));
                    return false;
                } catch (DeviceException ex) {
                    string msg = this.FormatRowError(row, ex);
                    // Second failure on this record: logged as an error, with no further
                    // reconnect.
                    if (alreadyReconnected) {
                        Globals.Log.Write(msg, Globals.Log.MessageType.Error, LogInfoError);
                    } else {
                        Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                        // Closes and reopens the port; msg then becomes the continue message,
                        // which is also stored as the scale error below.
                        this.Reconnect();

                        msg = string.Format(CultureStrings.ScaleSyncContinue, this.scale.ScaleName);
                        Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                    }
                    // Runs after both attempts; msg is the row error after the second failure and
                    // the continue message after a reconnect.
                    this.SetScaleError(Scale.DefaultScaleErrorID, msg);

                    // Only the second failure marks the run as erroneous and raises SyncError; a
                    // record that succeeds after reconnecting counts as sent.
                    if (alreadyReconnected == true) {
                        this.hadSyncError = true;
                        this.SendSyncDefaultError(msg);
                        return false;
                    }
                    // continue re-enters the do loop and calls WriteDir again with the same row.
                    alreadyReconnected = true;
                    continue;
                }
            } while (true);
        }

        /// <summary>
        /// Closes the port, logging rather than throwing on close errors, and opens it again on the
        /// scale's Port; failures from Open propagate to the caller.
        /// </summary>
        private void Reconnect() {
            this.CloseConnection();

            string msg = string.Format(CultureStrings.DrvReconnectStarted, this.scale.ScaleName);
            Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
            this.scaleDrv.Open(this.scale.Port);
            msg = string.Format(CultureStrings.DrvReconnected, this.scale.ScaleName);
            Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
        }

        /// <summary>
        /// Lists each column as NAME=value followed by a semicolon, e.g.
        /// TAREID=3;TAREWEIGHT=0.5;DELFLAG=0; for a tare row, and inserts it with the table name,
        /// scale name and exception message into the ScaleWriteError template.
        /// </summary>
        private string FormatRowError(DataRow row, Exception ex) {
            string rowInfo = "";

            for (int i = 0; i < row.ItemArray.Length; i++) {
                rowInfo = rowInfo + row.Table.Columns[i].ColumnName + "=";
                rowInfo += row[i].ToString();

                if (i < row.ItemArray.Length) {
                    rowInfo += ";";
                }
            }

            return string.Format(CultureStrings.ScaleWriteError,
                    row.Table.TableName, this.scale.ScaleName, rowInfo,
                    ex.Message);
        }

        /// <summary>
        /// Thread body. Opens the driver, records a ping, then acts on the stored ScaleStatus: OK
        /// means nothing is pending, so errors are cleared and the run ends; Unknown is raised as
        /// an error; other values stamp the sync time and send data, and Error additionally wipes
        /// the scale and marks live records dirty first. On every exit the finally block closes the
        /// port and raises SyncFinished.
        /// </summary>
        private void Execute() {
            // Passed to SyncFinished; it stays false when the run is aborted, and the general
            // error handler sets it to true.
            bool isSuccessful = false;

            try {
                // Reset per run because the same instance can be started again after a previous
                // run ends.
                this.hadSyncError = false;

                this.SendSyncInfo(string.Format(CultureStrings.DrvConnecting, this.scale.PortAddress));
                this.scaleDrv.Parameters = this.scale.Parameters;

                // Any open failure arrives here as ConnectionException, which the general handler
                // reports with the connect error id.
                this.OpenConnection(this.scale.Port);

                this.SendSyncInfo("");
                // Reached only after a successful open; OpenConnection records the ping time on a
                // failed open as well.
                this.SetActivityLastPing();

                // Statuses not listed, such as Error and Dirty, fall through to the send steps
                // below.
                switch (this.scale.ScaleStatus) {
                    // Returning here still runs the finally block, which closes the port and
                    // raises SyncFinished.
                    case ScaleStatus.OK: {
                            this.SendSyncError(0, "");
                            this.SetError(null);
                            this.SetScaleError(0, ""); // no error with last sync
                            return;
                        }
                    case ScaleStatus.Unknown: {
                            string msg = string.Format(CultureStrings.InvalidScaleStatus, this.scale.ScaleStatus.ToString());
                            throw new Exception(msg);
                        }
                }


                // The sync time is stored before any data is sent; this also resets the activity
                // error fields to 0 and empty.
                this.SetSyncDate();

                // Directory names come from the driver, so a model that does not list a directory
                // never runs its sender, and senders run in the driver's order.
                string[] dirList = this.scaleDrv.NomDirsList;
                // Поддержка весов, умеющих только полную загрузку данных.
                if (this.scale.ScaleStatus == ScaleStatus.Error) {
                    // Recovery path for status Error: the scale is emptied, the map rows of live
                    // records are marked dirty and the status stored in the database becomes
                    // Dirty, while the in-memory status stays Error until a clean finish sets OK.
                    DateTime clearStart = DateTime.Now;

                    this.SendSyncInfo(CultureStrings.ScaleDataClear);
                    string logMsg = string.Format(CultureStrings.ScaleDataClearLog, this.scale.ScaleName);
                    Globals.Log.Write(logMsg, Globals.Log.MessageType.Message, LogInfoMessage);

                    // Wiping comes before marking, so the send passes below reload live records
                    // into empty directories.
                    this.scaleDrv.ClearAllDirs();
                    // set all maps record as dirty
                    this.SetDirty();
                    // return to reload data to scales
                    this.SetScaleStatus(ScaleStatus.Dirty);

                    TimeSpan workTime = DateTime.Now - clearStart;
                    logMsg = string.Format(CultureStrings.ScaleDataClearedLog,
                            this.scale.ScaleName, workTime.Hours, workTime.Minutes,
                            workTime.Seconds);
                    Globals.Log.Write(logMsg, Globals.Log.MessageType.Message, LogInfoMessage);
                    this.SendSyncInfo("");
                }

                // Names are compared case-insensitively; unknown names are skipped, and each name
                // matches at most one sender.
                foreach (string dirName in dirList) {
                    if (string.Compare(dirName, "SCALEART", true) == 0) {
                        this.SendArt();
                    }
                    if (string.Compare(dirName, "SCALETARE", true) == 0) {
                        this.SendTare();
                    }
                    if (string.Compare(dirName, "SCALEETXT", true) == 0) {
                        this.SendETxt();
                    }
                    if (string.Compare(dirName, "SCALEFASTKEYS", true) == 0) {
                        this.SendFixedKeys();
                    }
                }

                // Синхронизация прошла без ошибок.
                if (this.hadSyncError == false) {
                    // Both the stored and the in-memory status become OK, so a later Start of this
                    // instance takes the early OK path unless the status is changed elsewhere.
                    this.SetScaleStatus(ScaleStatus.OK);
                    this.scale.ScaleStatus = ScaleStatus.OK;
                    this.SendSyncError(0, "");
                    this.SetError(null);
                    this.SetScaleError(0, ""); // no error with last sync
                }
                // Set even when some records were rejected; those stay dirty and the status is
                // left as it was.
                isSuccessful = true;
                this.SendSyncInfo("");
                return;
            } catch (ThreadAbortException) { // aborted
                string msg = string.Format(CultureStrings.ScaleSyncAbortedByUser, this.scale.ScaleName);
                SafeSetScaleError(Scale.DefaultScaleErrorID, msg);
                Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                this.SendSyncDefaultError(msg);
                return;
            } catch (AbortException aex) { // aborted
                string msg = string.Format(CultureStrings.ScaleSyncAbortedByUser, this.scale.ScaleName);
                SafeSetScaleError(Scale.DefaultScaleErrorID, msg);
                Globals.Log.Write(aex); // detailed msg
                Globals.Log.Write(msg, Globals.Log.MessageType.Warning, LogInfoWarning);
                this.SendSyncDefaultError(msg);
                return;
            } catch (Exception ex) { // Ошибка.
                isSuccessful = true; // don't retry
                string msg = string.Format(CultureStrings.ScalePref, this.Scale.ScaleName) + ex.Message;

                Globals.Log.Write(msg, Globals.Log.MessageType.Error, LogInfoError);
                Globals.Log.Write(ex);

                // ConnectionException, produced by OpenConnection, is reported with the connect
                // error id; any other exception with the default id.
                int errorNum = Scale.DefaultScaleErrorID;
                if (ex is ConnectionException) {
                    errorNum = Scale.ScaleConnectErrorID;
                }

                // Stored without throwing, passed to SetError, and sent to listeners with the text
                // run through PrepareMessage.
                SafeSetScaleError(errorNum, ex.Message); 
                this.SetError(ex);
                this.SendSyncError(errorNum, RoleInfo.PrepareMessage(ex.Message)); 

                return;
            } finally {
                // Runs on every exit path; CloseConnection only logs its own errors, so
                // SyncFinished is still raised.
                this.CloseConnection();

                this.SendSyncFinished(isSuccessful);
            }
        }
        #region Connection

        /// <summary>
        /// Wraps any open failure in ConnectionException with the ScalePingError text and the
        /// original exception as inner, recording the ping time before throwing.
        /// </summary>
        private void OpenConnection(Port port) {
            try {
                this.scaleDrv.Open(port);
            } catch (Exception ex) {
                Globals.Log.Write(ex);
                ConnectionException cEx = new ConnectionException(
                        string.Format(CultureStrings.ScalePingError, this.scale.ScaleName), ex);
                this.SetActivityLastPing();
                throw cEx;
            }
        }

        /// <summary>
        /// Closes only an open driver and logs instead of throwing, so it can run in finally blocks
        /// and before reconnecting.
        /// </summary>
        private void CloseConnection() {
            try {
                if (this.scaleDrv.IsOpened) {
                    this.scaleDrv.Close();
                }
            } catch (Exception ex) {
                Globals.Log.Write(ex);
            }
        }

        #endregion Connection

        /// <summary>
        /// Writes the status as its integer value to the scale row in the database; the in-memory
        /// Scale is not changed here.
        /// </summary>
        private void SetScaleStatus(ScaleStatus status) {
            setScaleStatusQuery.Parameters.SetValue(SyncConst.Scale.ScaleID, scale.ScaleID);
            setScaleStatusQuery.Parameters.SetValue(SyncConst.Scale.ScaleStatus, (int) status);

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter) this.mpDatabase;

            lock (this.mpDatabase) {
                cmd.ExecuteNonQuery(this.setScaleStatusQuery);
            }
        }

        /// <summary>
        /// Stamps one timestamp in three places: the scale row (formatted by ToLogDate), the
        /// in-memory Scale and the activity record, whose error number and text are reset to 0 and
        /// empty at the same time.
        /// </summary>
        private void SetSyncDate() {
            DateTime curTime = DateTime.Now;

            this.setSyncDateQuery.Parameters.SetValue(
                    SyncConst.Scale.ScaleID, this.scale.ScaleID);
            this.setSyncDateQuery.Parameters.SetValue(
                    SyncConst.Scale.LastSyncTime, Globals.DateTimeHelper.ToLogDate(curTime));

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;
            lock (this.mpDatabase) {
                cmd.ExecuteNonQuery(this.setSyncDateQuery);
            }
            this.scale.LastSyncTime = curTime;

            // The activity write happens only when statistics collection is on.
            ScaleActivity scaleActivity = this.LoadScaleActivity();
            scaleActivity.LastSyncTime = curTime;
            scaleActivity.ErrorNum = 0;
            scaleActivity.ErrorMsg = "";
            this.UpdateScaleActivity(scaleActivity);
        }

        /// <summary>
        /// Marks dirty, for this scale, the art, tare and text map rows whose extension in the
        /// scale's department is not deleted, and every non-deleted fast-key map row of the scale.
        /// The four updates run under one lock, so no other locked database call runs between them.
        /// </summary>
        private void SetDirty() {
            this.setArtMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleArtMap.ScaleID, this.scale.ScaleID);
            this.setArtMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleArtEx.SDeptID, this.scale.SDeptID);
            setTareMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleTareMap.ScaleID, this.scale.ScaleID);
            this.setTareMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleTareEx.SDeptID, this.scale.SDeptID);
            this.setETxtMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtMap.ScaleID, this.scale.ScaleID);
            this.setETxtMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleETxtEx.SDeptID, this.scale.SDeptID);
            this.setKeysMapDirtyQuery.Parameters.SetValue(
                    SyncConst.ScaleFixedKeysMap.ScaleID, this.scale.ScaleID);

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;
            lock (this.mpDatabase) {
                cmd.ExecuteNonQuery(this.setArtMapDirtyQuery);
                cmd.ExecuteNonQuery(this.setTareMapDirtyQuery);
                cmd.ExecuteNonQuery(this.setETxtMapDirtyQuery);
                cmd.ExecuteNonQuery(this.setKeysMapDirtyQuery);
            }

        }

		/// <summary>
		/// NoThrow method to easy use within a catch blocks
		/// </summary>
		private void SafeSetScaleError(int errNum, string msg) {
			try {
				SetScaleError(errNum, msg);
			}
			catch (Exception) {
				// nothing we can do now
			}
		}

        /// <summary>
        /// Stores the error number and prepared text on the scale row and the raw text in the
        /// activity record; errNum 0 with empty text is how the code records a clean state.
        /// </summary>
        private void SetScaleError(int errNum, string msg) {
            this.setScaleErrorQuery.Parameters.SetValue(
                    SyncConst.Scale.ScaleID, this.scale.ScaleID);
            this.setScaleErrorQuery.Parameters.SetValue(
                    SyncConst.Scale.ErrorNum, errNum);
            this.setScaleErrorQuery.Parameters.SetValue(
                    SyncConst.Scale.ScaleError, PrepareMessage(msg));

            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;

            // The lock is re-entrant, so LoadScaleActivity and UpdateScaleActivity can take it
            // again inside, and the scale row update and activity update run without another
            // locked call between them.
            lock (this.mpDatabase) {
                cmd.ExecuteNonQuery(this.setScaleErrorQuery);

                ScaleActivity scaleActivity = this.LoadScaleActivity();
                scaleActivity.ErrorNum = errNum;
                scaleActivity.ErrorMsg = msg;
                this.UpdateScaleActivity(scaleActivity);
            }
        }

        #region Send Message

        /// <summary>
        /// Events are raised on the sync thread, so handlers run there; the null check skips
        /// raising when nobody subscribed.
        /// </summary>
        private void SendSyncFinished(bool isSuccessful) {
            if (this.SyncFinished != null) {
                this.SyncFinished(this, new SyncFinishedEventArgs(this.scale.ScaleID, isSuccessful));
            }
        }

        private void SendSyncInfo(string msg) {
            if (this.SyncInfo != null) {
                this.SyncInfo(
                        this, new SyncInfoEventArgs(this.scale.ScaleID, msg));
            }
        }

        private void SendSyncError(int errorNum, string msg) {
            if (this.SyncError != null) {
                this.SyncError(
                        this, new SyncErrorEventArgs(this.scale.ScaleID, errorNum, msg));
            }
        }
        /// <summary>
        /// Raises SyncError with Scale.DefaultScaleErrorID as the error number.
        /// </summary>
        private void SendSyncDefaultError(string msg) {
            if (this.SyncError != null) {
                this.SyncError(
                        this, new SyncErrorEventArgs(this.scale.ScaleID, Scale.DefaultScaleErrorID, msg));
            }
        }

        #endregion Send Message


        #region Initiation

        /// <summary>
        /// Builds each statement with string.Format: {0} is the parameter prefix, so {0} followed
        /// by a column name forms a named parameter, and each QueryParam added afterwards binds
        /// that name. Only SyncConst names and fixed aliases go into the text; values are set later
        /// through Parameters.
        /// </summary>
        private void CreateQueries() {
            setScaleStatusQuery = QueryHelper.SetScaleStatusQuery();

            QueryParamCollection queryParams;

            // Tare select: joins tare map, tare extension and tare on the tare id and returns the
            // department tare number as TAREID, the weight as TAREWEIGHT and the extension's
            // delete flag, for this scale's dirty map rows in the department with a number above
            // the bound and the requested delete flag, ordered by number for paging.
            string sqlStrTare = string.Format(
                        "select {2}.{4} as {5},{3}.{6} as {7},{2}.{8} as {9} "
                        + "from {1},{2},{3} "
                        + "where {10}={0}{10} "
                        + "and {1}.{11}=1"
                        + " and {2}.{12}={0}{12} "
                        + "and {1}.{13}={2}.{14} "
                        + "and {1}.{13}={3}.{15} "
                        + "and {2}.{4}>{0}{4} "
                        + "and {2}.{8}={0}{8} "
                        + "order by {2}.{4}",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleTareMap.TableName,
                        SyncConst.ScaleTareEx.TableName,
                        SyncConst.ScaleTare.TableName,
                        SyncConst.ScaleTareEx.TareNum,
                        "TAREID",
                        SyncConst.ScaleTare.TareWeight,
                        "TAREWEIGHT",
                        SyncConst.DelFlagField,
                        "DELFLAG",
                        SyncConst.ScaleTareMap.ScaleID,
                        SyncConst.ScaleTareMap.Dirty,
                        SyncConst.ScaleTareEx.SDeptID,
                        SyncConst.ScaleTareMap.TareID,
                        SyncConst.ScaleTareEx.TareID,
                        SyncConst.ScaleTare.TareID);
            queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareMap.TableName, 
                    SyncConst.ScaleTareMap.ScaleID, SyncConst.ScaleTareMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.ScaleTareEx.TareNum, SyncConst.ScaleTareEx.TareNum));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.DelFlagField, SyncConst.DelFlagField));
            
            this.tareSelQuery = new PrepQuery(sqlStrTare, queryParams);
            
            queryParams = new QueryParamCollection();

            // Tare mark: sets Dirty to 0 on this scale's map row whose tare id belongs to the
            // extension with the given number in the given department.
            sqlStrTare = string.Format(
                        "update {1} set {3}=0 where {4}={0}{4} and {5} "
                        + "in (select {6} from {2} where {7}={0}{7} and {8}="
                        + "{0}{8})",
                        QueryParam.ParamsPref, SyncConst.ScaleTareMap.TableName,
                        SyncConst.ScaleTareEx.TableName,
                        SyncConst.ScaleTareMap.Dirty,
                        SyncConst.ScaleTareMap.ScaleID,
                        SyncConst.ScaleTareMap.TareID,
                        SyncConst.ScaleTareEx.TareID,
                        SyncConst.ScaleTareEx.TareNum,
                        SyncConst.ScaleTareEx.SDeptID);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareMap.TableName,
                    SyncConst.ScaleTareMap.ScaleID, SyncConst.ScaleTareMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.ScaleTareEx.TareNum, SyncConst.ScaleTareEx.TareNum));
            this.tareMarkQuery = new PrepQuery(sqlStrTare, queryParams);

            // Text select with the same shape as the tare one, joined on the string id: text
            // number as ETXTID, text as ETXTTEXT.
            string sqlStrText = string.Format(
                        "select {2}.{4} as {5},{3}.{6} as {7},{2}.{8} as {9} "
                        + "from {1},{2},{3} "
                        + "where {10}={0}{10} "
                        + "and {1}.{11}=1"
                        + " and {2}.{12}={0}{12} "
                        + "and {1}.{13}={2}.{14} "
                        + "and {1}.{13}={3}.{15} "
                        + "and {2}.{4}>{0}{4} "
                        + "and {2}.{8}={0}{8} "
                        + "order by {2}.{4}",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleETxtMap.TableName,
                        SyncConst.ScaleETxtEx.TableName,
                        SyncConst.ScaleETxt.TableName,
                        SyncConst.ScaleETxtEx.ETxtNum, "ETXTID",
                        SyncConst.ScaleETxt.ETxtText, "ETXTTEXT",
                        SyncConst.DelFlagField, "DELFLAG",
                        SyncConst.ScaleETxtMap.ScaleID,
                        SyncConst.ScaleETxtMap.Dirty,
                        SyncConst.ScaleETxtEx.SDeptID,
                        SyncConst.ScaleETxtMap.StringID,
                        SyncConst.ScaleETxtEx.StringID,
                        SyncConst.ScaleETxt.StringID);
            queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtMap.TableName,
                    SyncConst.ScaleETxtMap.ScaleID, SyncConst.ScaleETxtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.ETxtNum, SyncConst.ScaleETxtEx.ETxtNum));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.DelFlagField, SyncConst.DelFlagField));
            this.txtSelQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Text mark: clears Dirty on this scale's map row whose string id belongs to the
            // extension with the given text number in the department.
            sqlStrText = string.Format(
                        "update {1} set {3}=0 where {4}="
                        + "{0}{4} and {5} in (select {6} from {2} where "
                        + "{7}={0}{7} and {8}={0}{8})",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleETxtMap.TableName,
                        SyncConst.ScaleETxtEx.TableName,
                        SyncConst.ScaleETxtMap.Dirty,
                        SyncConst.ScaleETxtMap.ScaleID,
                        SyncConst.ScaleETxtMap.StringID,
                        SyncConst.ScaleETxtEx.StringID,
                        SyncConst.ScaleETxtEx.ETxtNum,
                        SyncConst.ScaleETxtEx.SDeptID);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtMap.TableName,
                    SyncConst.ScaleETxtMap.ScaleID, SyncConst.ScaleETxtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.ETxtNum, SyncConst.ScaleETxtEx.ETxtNum));
            this.txtMarkQuery = new PrepQuery(sqlStrText, queryParams);

            // Key ID from art record
            sqlStrText = string.Format(
                        "select {1}.{5} as {6}, {7} as {8}, 0 as {9},{10} as {11},'' as {12}, "
                        + "{13} as {14}, {15} as {16}, {17} as {18}, "
                        + "{19} as {20}, {21} as {22},{2}.{23} as {36}, {25} as {26}, "
                        + "{3}.{27} as {28}, {2}.{34} as {35},{38}.{23} as {37},{39} "
                        + "from {1},{2},{3} LEFT OUTER JOIN {38} on " 
                        + "{3}.{6}={38}.{6} "
                        + "and {38}.{29}={0}{29} "
                        + "where {1}.{29}={0}{29}"
                        + " and ({1}.{30}=1 or {38}.{30}=1) "
                        + "and {2}.{31}={0}{31} "
                        + "and {1}.{32}={2}.{5} "
                        + "and {1}.{32}={3}.{33} "
                        + "and {15}>{0}{15} "
                        + "and {2}.{24}={0}{24} "
                        + "order by {15}",
                        QueryParam.ParamsPref, SyncConst.ScaleArtMap.TableName,
                        SyncConst.ScaleArtEx.TableName, SyncConst.ScaleArt.TableName,
                        "SCALEART", SyncConst.ScaleArtEx.ArtCode,
                        "ARTCODE", SyncConst.ScaleArt.TareID, "TAREID",
                        "TAREWEIGHT", SyncConst.ScaleArt.PropertyGrpID, "ETXTID",
                        "ETXTTEXT", SyncConst.ScaleArt.ArtName,
                        "ARTNAME", SyncConst.ScaleArtEx.ArtNum,
                        "ARTNUM", SyncConst.ScaleArtEx.PackPrice,
                        "ARTPRICE", SyncConst.ScaleArt.ArtSName,
                        "ARTSNAME", SyncConst.ScaleArt.PackDType,
                        "ARTTYPE", SyncConst.DelFlagField,
                        "DELFLAG", SyncConst.ScaleArtEx.SDeptID,
                        "DEPTID", SyncConst.ScaleArt.PackShelfLife,
                        "SHELFLIFE", SyncConst.ScaleArtMap.ScaleID,
                        SyncConst.ScaleArtMap.Dirty, SyncConst.ScaleArtEx.SDeptID,
                        SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArt.ArtCode,
                        SyncConst.ScaleArtEx.PackShelfLife, FLD_SHELFLIFEEX,
                        FLD_DF_ART, FLD_DF_KEY,
                        SyncConst.ScaleFixedKeysMap.TableName, SyncConst.ScaleFixedKeysMap.KeyID
                        );

            // The article select joins art map, art extension and art on the article code and
            // left-joins this scale's fast-key map by the same code. A row is picked when either
            // its art map row or its key map row is dirty, within the department, above the ArtNum
            // bound and with the requested extension delete flag, ordered by ArtNum; TAREWEIGHT
            // and ETXTTEXT start as 0 and empty and SendArt fills them.
            queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtMap.TableName,
                    SyncConst.ScaleArtMap.ScaleID, SyncConst.ScaleArtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtEx.TableName,
                    SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtEx.TableName,
                    SyncConst.ScaleArtEx.ArtNum, SyncConst.ScaleArtEx.ArtNum));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtEx.TableName,
                    SyncConst.DelFlagField, SyncConst.DelFlagField));
            this.artSelQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Article mark: clears Dirty on the art map row of this scale and article code; the
            // key map's own Dirty flag is cleared only by the fast-key mark.
            sqlStrText = string.Format(
                        "update {1} set {2}=0 where {3}={0}{3} and {4}={0}"
                        + "{4}",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleArtMap.TableName,
                        SyncConst.ScaleArtMap.Dirty,
                        SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ScaleID);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtMap.TableName,
                    SyncConst.ScaleArtMap.ScaleID, SyncConst.ScaleArtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtMap.TableName,
                    SyncConst.ScaleArtMap.ArtCode, SyncConst.ScaleArtMap.ArtCode));
            this.artMarkQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();
            // Tare lookup by tare id: returns weight and department tare number from a non-deleted
            // extension in the department, or no row.
            sqlStrText = string.Format(
                            "select {3},{4} from {1},{2} where {1}.{5}={0}{5} and {1}."
                            + "{5}={2}.{6} and {7}={0}{7} and {2}.{8}=0",
                            QueryParam.ParamsPref, SyncConst.ScaleTare.TableName,
                            SyncConst.ScaleTareEx.TableName, SyncConst.ScaleTare.TareWeight,
                            SyncConst.ScaleTareEx.TareNum,
                            SyncConst.ScaleTare.TareID, SyncConst.ScaleTareEx.TareID,
                            SyncConst.ScaleTareEx.SDeptID, SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                            SyncConst.ScaleTare.TableName,
                            SyncConst.ScaleTare.TareID, SyncConst.ScaleTare.TareID));
            queryParams.Add(new QueryParam(
                            SyncConst.ScaleTareEx.TableName,
                            SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
            this.selTareByIDQuery = new PrepQuery(sqlStrText, queryParams);

            // Text lookup by property group: follows the group's string id to the text and to a
            // non-deleted extension in the department, returning text and text number.
            sqlStrText = string.Format(
                            "select {4},{5} from {1},{2},{3} where {6}={0}{6} and {1}."
                            + "{7}={2}.{8} and {1}.{7}={3}.{9} and {10}"
                            + "={0}{10} and {3}.{11}=0",
                            QueryParam.ParamsPref, SyncConst.ScalePropertyGrp.TableName,
                            SyncConst.ScaleETxt.TableName, SyncConst.ScaleETxtEx.TableName,
                            SyncConst.ScaleETxt.ETxtText, SyncConst.ScaleETxtEx.ETxtNum,
                            SyncConst.ScalePropertyGrp.PropGrpID, 
                            SyncConst.ScalePropertyGrp.StringID, SyncConst.ScaleETxt.StringID,
                            SyncConst.ScaleETxtEx.StringID, SyncConst.ScaleETxtEx.SDeptID,
                            SyncConst.DelFlagField);
            queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(
                    SyncConst.ScalePropertyGrp.TableName,
                    SyncConst.ScalePropertyGrp.PropGrpID, SyncConst.ScalePropertyGrp.PropGrpID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
            this.selETxtByGrpIDQuery = new PrepQuery(sqlStrText, queryParams);

            queryParams = new QueryParamCollection();
            // Stores error number and text on the scale row.
            sqlStrText = string.Format(
                            "update {1} set {2}={0}{2},{3}={0}{3} where {4}={0}{4}",
                            QueryParam.ParamsPref, SyncConst.Scale.TableName,
                            SyncConst.Scale.ErrorNum, SyncConst.Scale.ScaleError,
                            SyncConst.Scale.ScaleID);
            queryParams.Add(new QueryParam(
                            SyncConst.Scale.TableName,
                            SyncConst.Scale.ErrorNum, SyncConst.Scale.ErrorNum));
            queryParams.Add(new QueryParam(
                            SyncConst.Scale.TableName,
                            SyncConst.Scale.ScaleError, SyncConst.Scale.ScaleError));
            queryParams.Add(new QueryParam(
                            SyncConst.Scale.TableName,
                            SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID));
            this.setScaleErrorQuery = new PrepQuery(sqlStrText, queryParams);

            queryParams = new QueryParamCollection();
            // Stores the last sync time on the scale row.
            sqlStrText = string.Format(
                            "update {1} set {2}={0}{2} where {3}={0}{3}",
                            QueryParam.ParamsPref, SyncConst.Scale.TableName,
                            SyncConst.Scale.LastSyncTime,
                            SyncConst.Scale.ScaleID);
            queryParams.Add(new QueryParam(
                            SyncConst.Scale.TableName,
                            SyncConst.Scale.LastSyncTime, SyncConst.Scale.LastSyncTime));
            queryParams.Add(new QueryParam(
                            SyncConst.Scale.TableName,
                            SyncConst.Scale.ScaleID, SyncConst.Scale.ScaleID));
            this.setSyncDateQuery = new PrepQuery(sqlStrText, queryParams);

            queryParams = new QueryParamCollection();

            // Dirty markers for the recovery path: art map rows are set dirty only where the
            // department's extension is not deleted, so deleted articles are not resent to a wiped
            // scale.
            sqlStrText = string.Format(
                        "update {1} set {3}=1 where {4}={0}{4} and {5} in "
                        + "(select {6} from {2} where {7}={0}{7} and {8}=0)",
                        QueryParam.ParamsPref, SyncConst.ScaleArtMap.TableName,
                        SyncConst.ScaleArtEx.TableName,
                        SyncConst.ScaleArtMap.Dirty,
                        SyncConst.ScaleArtMap.ScaleID,
                        SyncConst.ScaleArtMap.ArtCode,
                        SyncConst.ScaleArtEx.ArtCode,
                        SyncConst.ScaleArtEx.SDeptID,
                        SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtMap.TableName,
                    SyncConst.ScaleArtMap.ScaleID, SyncConst.ScaleArtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtEx.TableName,
                    SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            this.setArtMapDirtyQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Same for tare map rows, matched through the tare id.
            sqlStrText = string.Format(
                        "update {1} set {3}=1 where {4}={0}{4} and {5} in "
                        + "(select {6} from {2} where {7}={0}{7} and {8}=0)",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleTareMap.TableName,
                        SyncConst.ScaleTareEx.TableName,
                        SyncConst.ScaleTareMap.Dirty,
                        SyncConst.ScaleTareMap.ScaleID,
                        SyncConst.ScaleTareMap.TareID, SyncConst.ScaleTareEx.TareID,
                        SyncConst.ScaleTareEx.SDeptID,
                        SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareMap.TableName,
                    SyncConst.ScaleTareMap.ScaleID, SyncConst.ScaleTareMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleTareEx.TableName,
                    SyncConst.ScaleTareEx.SDeptID, SyncConst.ScaleTareEx.SDeptID));
            this.setTareMapDirtyQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Same for text map rows, matched through the string id.
            sqlStrText = string.Format(
                        "update {1} set {3}=1 where {4}={0}{4} and {5} in "
                        + "(select {6} from {2} where {7}={0}{7} and {8}=0)",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleETxtMap.TableName,
                        SyncConst.ScaleETxtEx.TableName,
                        SyncConst.ScaleETxtMap.Dirty,
                        SyncConst.ScaleETxtMap.ScaleID,
                        SyncConst.ScaleETxtMap.StringID, SyncConst.ScaleETxtEx.StringID,
                        SyncConst.ScaleETxtEx.SDeptID,
                        SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtMap.TableName,
                    SyncConst.ScaleETxtMap.ScaleID, SyncConst.ScaleETxtMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleETxtEx.TableName,
                    SyncConst.ScaleETxtEx.SDeptID, SyncConst.ScaleETxtEx.SDeptID));
            this.setETxtMapDirtyQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Fast keys have no department filter here; every non-deleted key map row of the scale
            // is marked.
            sqlStrText = string.Format(
                        "update {1} set {2}=1 where {3}={0}{3} and {4}=0",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleFixedKeysMap.TableName,
                        SyncConst.ScaleFixedKeysMap.Dirty,
                        SyncConst.ScaleFixedKeysMap.ScaleID,
                        SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            this.setKeysMapDirtyQuery = new PrepQuery(sqlStrText, queryParams);
            // Fast-key select: this scale's key map rows that are dirty, carry the requested
            // delete flag and have a key id above the bound, joined to the department's art
            // extension by article code; returns article number as ARTNUM, key id as KEYNUMBER and
            // the delete flag, ordered by key id.
            sqlStrText = string.Format(
                        "select {4} as {5},{6} as {7},{1}.{3} as {8} from {1},{2} where {9}"
                        + "={0}{9} and {10}=1 and {1}.{3}={0}{3} and {11}>{0}{11} and {2}"
                        + ".{12}={1}.{13} and {2}.{14}={0}{14} order by {6}",
                        QueryParam.ParamsPref, SyncConst.ScaleFixedKeysMap.TableName,
                        SyncConst.ScaleArtEx.TableName, SyncConst.DelFlagField,
                        SyncConst.ScaleArtEx.ArtNum, "ARTNUM",
                        SyncConst.ScaleFixedKeysMap.KeyID, "KEYNUMBER",
                        "DELFLAG", SyncConst.ScaleFixedKeysMap.ScaleID,
                        SyncConst.ScaleFixedKeysMap.Dirty, SyncConst.ScaleFixedKeysMap.KeyID,
                        SyncConst.ScaleArtEx.ArtCode, SyncConst.ScaleFixedKeysMap.ArtCode,
                        SyncConst.ScaleArtEx.SDeptID);
            queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.KeyID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleArtEx.TableName,
                    SyncConst.ScaleArtEx.SDeptID, SyncConst.ScaleArtEx.SDeptID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.DelFlagField, SyncConst.DelFlagField));
            this.keysSelQuery = new PrepQuery(sqlStrText, queryParams);
            queryParams = new QueryParamCollection();

            // Fast-key mark: clears Dirty on this scale's row with the given key id.
            sqlStrText = string.Format(
                        "update {1} set {2}=0 where {3}={0}{3} and {4}={0}{4}",
                        QueryParam.ParamsPref,
                        SyncConst.ScaleFixedKeysMap.TableName,
                        SyncConst.ScaleFixedKeysMap.Dirty,
                        SyncConst.ScaleFixedKeysMap.KeyID,
                        SyncConst.ScaleFixedKeysMap.ScaleID);
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.ScaleFixedKeysMap.ScaleID, SyncConst.ScaleFixedKeysMap.ScaleID));
            queryParams.Add(new QueryParam(
                    SyncConst.ScaleFixedKeysMap.TableName,
                    SyncConst.ScaleFixedKeysMap.KeyID, SyncConst.ScaleFixedKeysMap.KeyID));
            this.keysMarkQuery = new PrepQuery(sqlStrText, queryParams);


            // for scale statistics
            queryParams = new QueryParamCollection();
            // Activity lookup: the non-deleted activity row for this sales area, system and scale.
            sqlStrText = string.Format(
                "select * from {1} where {2}={0}{2} and {3}={0}{3} and {4}={0}{4} and {5}=0",
                    QueryParam.ParamsPref, SyncConst.ScaleActivity.TableName,
                    SyncConst.ScaleActivity.SareaID,
                    SyncConst.ScaleActivity.SystemID,
                    SyncConst.ScaleActivity.ScaleID,
                    SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                SyncConst.ScaleActivity.TableName,
                SyncConst.ScaleActivity.ScaleID, SyncConst.ScaleActivity.ScaleID));
            queryParams.Add(new QueryParam(
                SyncConst.ScaleActivity.TableName,
                SyncConst.ScaleActivity.SystemID, SyncConst.ScaleActivity.SystemID));
            queryParams.Add(new QueryParam(
                SyncConst.ScaleActivity.TableName,
                SyncConst.ScaleActivity.SareaID, SyncConst.ScaleActivity.SareaID));

            this.loadScaleActivityQuery = new PrepQuery(sqlStrText, queryParams);

            // sync area id
            queryParams = new QueryParamCollection();
            // Sales area lookup: the area of the non-deleted department row with the given
            // department id.
            sqlStrText = string.Format(
                 "select {2} from {1} where {3}={0}{3} and {4}=0",
                 QueryParam.ParamsPref, SyncConst.ScaleSDept.TableName,
                 SyncConst.ScaleSDept.SAreaID, SyncConst.ScaleSDept.SDeptID,
                 SyncConst.DelFlagField);
            queryParams.Add(new QueryParam(
                SyncConst.ScaleSDept.TableName,
                SyncConst.ScaleSDept.SDeptID, SyncConst.ScaleSDept.SDeptID));
            this.loadSareaBySDeptIDQuery = new PrepQuery(sqlStrText, queryParams);
        }

        /// <summary>
        /// Returns the department's sales area as an int; a missing row or null value ends Start
        /// with MPException, so a scale without a sales area cannot be synced.
        /// </summary>
        private int LoadSareaID() {
            IMPDbCommandExecuter cmd = (IMPDbCommandExecuter)this.mpDatabase;

            this.loadSareaBySDeptIDQuery.Parameters[SyncConst.SDept.SDeptID].ParamValue = this.scale.SDeptID;

            lock (this.mpDatabase) {
                object sareaID = cmd.GetScalar(loadSareaBySDeptIDQuery);
                if (sareaID is DBNull || sareaID == null) {
                    throw new MPException(string.Format(CultureStrings.SAreaForSDeptNotFound, scale.SDeptID)); 
                }

                return Convert.ToInt32(sareaID);
            }
        }

        #endregion Initiation

        #region Event Handlers

        /// <summary>
        /// Forwards driver messages as SyncInfo; attached in Start and detached in AsyncStop or
        /// when the thread cannot be started.
        /// </summary>
        private void OnScaleMessage(object sender, ScaleMessageArgs args) {
            this.SendSyncInfo(args.Message);
        }

        #endregion
        #region ScaleActivity helpers

        /// <summary>
        /// Fetches the activity row for the current sales area, system and scale, or a new unsaved
        /// entity when none exists, so callers get an entity they can set fields on and pass to
        /// UpdateScaleActivity.
        /// </summary>
        private ScaleActivity LoadScaleActivity() {
            this.loadScaleActivityQuery.Parameters[SyncConst.ScaleActivity.SareaID].ParamValue = this.sareaID;
            this.loadScaleActivityQuery.Parameters[SyncConst.ScaleActivity.SystemID].ParamValue = this.systemID;
            this.loadScaleActivityQuery.Parameters[SyncConst.ScaleActivity.ScaleID].ParamValue = this.scale.ScaleID;

            lock (this.mpDatabase) {
                DataTable data = this.mpDatabase.GetDir(this.loadScaleActivityQuery, false);

                if (data.Rows.Count == 0) {
                    return this.CreateScaleActivity();
                }
                return ScaleActivity.ToEntity(data);
            }
        }

        /// <summary>
        /// Persists the entity only when statistics are collected; UpdateNum is reset to 0 before
        /// the entity is converted to a table for UpdateDir.
        /// </summary>
        private void UpdateScaleActivity(ScaleActivity scaleActivity) {
            if (collectScalesStat == false) {
                return;
            }
            scaleActivity.UpdateNum = 0;

            DataTable data = scaleActivity.ToDataTable();
            lock (this.mpDatabase) {
                this.mpDatabase.UpdateDir(data);
            }
        }

        /// <summary>
        /// Reads the activity, sets LastPingTime to now and writes it back, subject to the
        /// statistics switch.
        /// </summary>
        private void SetActivityLastPing() {
            ScaleActivity scaleActivity = this.LoadScaleActivity();
            scaleActivity.LastPingTime = DateTime.Now;

            this.UpdateScaleActivity(scaleActivity);
        }

        /// <summary>
        /// Builds an active, non-deleted activity entity keyed by this syncer's sales area, system
        /// and scale and carrying the scale's names; it is not written here.
        /// </summary>
        private ScaleActivity CreateScaleActivity() {
            ScaleActivity scaleActivity = new ScaleActivity();

            scaleActivity.IsActive = true;
            scaleActivity.IsDeleted = false;
            scaleActivity.SareaID = this.sareaID;
            scaleActivity.ScaleFriendlyName = this.scale.ScaleFriendlyName;
            scaleActivity.ScaleID = this.scale.ScaleID;
            scaleActivity.ScaleName = this.scale.ScaleName;
            scaleActivity.SystemID = this.systemID;

            return scaleActivity;
        }
        #endregion ScaleActivity helpers
        #endregion Helpers
        #endregion Methods
    }
}
