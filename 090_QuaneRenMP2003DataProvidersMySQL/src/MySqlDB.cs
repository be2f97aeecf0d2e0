/*
 * Wraps one MySqlConnection and offers reading, writing, updating and deleting of table rows over
 * it, plus primary key reservation, system and sync logging, and raw or prepared query execution.
 * The shared dbConnParam value carries the connection, the current transaction, its flag and the
 * timeout, and it is handed to the helper that builds commands and to the read and write stream
 * objects. Prepared commands are cached per PrepQuery and write-stream command sets per table, and
 * every transaction start or end is pushed onto all cached commands through SetCmdTransacion. Open
 * must come first; most operations then refuse to run while a read or write stream is open, and
 * only one of each can be open at a time. Methods that need several statements to succeed together
 * start their own transaction when none is active, and they commit or roll back only that one.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using MySql.Data.MySqlClient;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.MySQL
{
    /// <summary>
    /// Database provider for MySQL.
    /// </summary>
    public class MySqlDB : RDMSCommon, IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader,
        IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter, IMPDataBaseService
    {
        #region Fields

        /// <summary>
        /// Maximum number of characters of event data written to a system log row. It is 2048 until
        /// CreateSysLogCmd replaces it with the schema max length of the event data column, and
        /// SaveToSysLog cuts longer text to this length.
        /// </summary>
        private int sysLogDataMaxLen = 2048;
        /// <summary>
        /// Connection, current transaction, in-transaction flag, timeout and database name shared
        /// by every command this class creates. The read and write streams and the helper receive
        /// it on each call, so it must be current before they are used.
        /// </summary>
        private ConnectionParam dbConnParam;
        /// <summary>
        /// The single read stream. It is replaced with a fresh, closed instance on Close.
        /// </summary>
        private DataBaseReadStream baseRS;
        /// <summary>
        /// The single write stream. OpenWriteStream and Close replace it with a new instance.
        /// </summary>
        private DataBaseWriteStream baseWS;

        /// <summary>
        /// Prepared insert into the system log. Open builds it only when the system log is used,
        /// and it is set to null whenever the commands are cleared.
        /// </summary>
        private MySqlCommand cmdSysLog;
        /// <summary>
        /// Copy of the connection parameters from the last successful Open. It is null before the
        /// first Open and after Close.
        /// </summary>
        private Hashtable dbParam;
        /// <summary>
        /// Cache of prepared commands keyed by PrepQuery, so the same query is prepared only once
        /// per connection; key matching follows whatever equality PrepQuery defines. It is cleared
        /// on Open and Close because its commands are bound to one connection.
        /// </summary>
        Hashtable preparedCmdList = new Hashtable();
        /// <summary>
        /// Cache of write-stream command sets keyed by "WS: " plus the lower-cased table name, so
        /// reopening a write stream on the same table reuses the commands built the first time.
        /// </summary>
        Hashtable writeStreamCmdList = new Hashtable();

        #endregion Fields

        #region Public Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="MySqlDB"/> class.
        /// </summary>
        public MySqlDB()
        {
            // The object starts with no connection and no transaction. The default timeout of 2400
            // later goes into CommandTimeout, so it is in seconds.
            this.dbConnParam.inTransaction = false;
            this.dbConnParam.dbConn = null;
            this.dbConnParam.dbTrans = null;
            this.dbConnParam.dbTimeout = 2400;

            // Closed stream objects exist from the start, so IsReadStreamOpened,
            // IsWriteStreamOpened and CheckAction can run before Open without null checks.
            this.baseRS = new DataBaseReadStream();
            this.baseWS = new DataBaseWriteStream();
        }

        /// <summary>
        /// Opens with connection pooling and the system log both enabled.
        /// </summary>
        public void Open(Hashtable conParam)
        {
            Open(conParam, true, true);
        }

        /// <summary>
        /// Opens with the system log enabled.
        /// </summary>
        public void Open(Hashtable conParam, bool usePool)
        {
            Open(conParam, usePool, true);
        }

        /// <summary>
        /// Builds the connection string, opens the connection, records the database name, empties
        /// the command caches, checks for and prepares the system log insert, then keeps a copy of
        /// the parameters. If any step fails, a partly opened connection is closed and dropped, so
        /// IsOpened returns false afterwards. MySqlException is wrapped in MPDbException; any other
        /// exception is logged and rethrown unchanged.
        /// </summary>
        public void Open(Hashtable conParam, bool usePool, bool useSysLog)
        {
            // A second Open on a live connection is rejected instead of replacing the existing
            // connection.
            if (this.IsOpened())
            {
                string exMsg = CultureStrings.ErrAlreadyConnected;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            try
            {
                this.useSysLog = useSysLog;

                // A non-empty full connection string in the parameters is used as it is; otherwise
                // one is composed from server, database, login and password.
                string connStr = this.BuildConnectionString(conParam, usePool);

                //in case of exception during openning - it remains closed
                this.dbConnParam.inTransaction = false;
                // Open may throw here, and both catch blocks then leave dbConn null.
                this.dbConnParam.dbConn = new MySqlConnection(connStr);
                this.dbConnParam.dbConn.Open();
                // The database name is taken from the opened connection, so HasDir searches the
                // schema actually in use rather than a name from the parameters.
                this.dbConnParam.dbName = this.dbConnParam.dbConn.Database;

                // Commands cached during an earlier session belong to the old connection and must
                // not be reused.
                this.ClearCommands();

                // When logging is requested, the system log table must exist. The exception thrown
                // here is caught by the general catch below, which closes the connection that was
                // just opened.
                if (this.useSysLog && !this.HasDir(SyncConst.SysLog.TableName))
                {
                    string exMsg = CultureStrings.ErrSyslogAbsent;

                    Log.Write(exMsg, Log.MessageType.Error, this);

                    throw new MPDbException(exMsg);
                }

                if (this.useSysLog)
                {
                    // The insert is built only after the table is known to exist, because building
                    // it reads the table's schema.
                    this.cmdSysLog = this.CreateSysLogCmd();
                }

                // The parameters are stored last, so DBParam is left unchanged if any earlier step
                // failed.
                this.dbParam = CopyParam(conParam);
            }
            catch (MySqlException exDb)
            {
                //try to close the connection in any case
                this.ClearSysCommands();
                // The connection may already be open when the failure came after dbConn.Open(),
                // for example while preparing the system log insert.
                if (this.IsOpened())
                {
                    this.dbConnParam.dbConn.Close();
                }
                this.dbConnParam.dbConn = null;

                // The driver error is reformatted and wrapped so callers see only MPDbException
                // for database failures.
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                //try to close the connection in any case
                this.ClearSysCommands();
                // Same cleanup for failures that are not driver errors, such as the missing system
                // log table.
                if (this.IsOpened())
                {
                    this.dbConnParam.dbConn.Close();
                }
                this.dbConnParam.dbConn = null;

                Log.Write(ex, this);

                // Rethrown with throw; so the original exception type and stack trace reach the
                // caller.
                throw;
            }
        }
       
        /// <summary>
        /// Steps run in order: finish streams, roll back any open transaction, close the
        /// connection, drop cached commands. The finally block resets connection, streams and
        /// parameters even when one of these steps throws, so the instance can be opened again.
        /// </summary>
        public void Close()
        {
            try
            {
                //close streams
                if (this.IsOpened())
                {
                    // Streams are finished first, so nothing is still reading or writing through
                    // the connection when the transaction is rolled back and the connection is
                    // closed.
                    this.CloseStreams();

                    //close transactions
                    if (this.InTransaction())
                    {
                        // Work that was never committed is discarded when the database is closed.
                        this.EndTransaction(false); //rollback
                    }

                    //try to close a connection
                    this.ConnectionSafeClose();

                    // Cached commands refer to the closed connection and are dropped.
                    this.ClearCommands();
                }
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            finally
            {
                // New, closed stream objects also discard any leftover stream state from this
                // session.
                this.dbConnParam.dbConn = null;
                this.baseRS = new DataBaseReadStream();
                this.baseWS = new DataBaseWriteStream();
                this.dbParam = null;
            }
        }

        /// <summary>
        /// Null before the first successful Open and after Close.
        /// </summary>
        public Hashtable DBParam
        {
            get
            {
                return this.dbParam;
            }
        }

        /// <summary>
        /// Begins a transaction.
        /// </summary>
        public void BeginTransaction()
        {
            // Uses ReadCommitted when no isolation level is given.
            this.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Begins a transaction with specified isolation level.
        /// </summary>
        /// <param name="isolationLevel">Isolation level for a transaction.</param>
        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            // Preconditions are checked in this order: the connection is open, no transaction is
            // active (transactions do not nest), any open read stream is one that marks records as
            // read, and no write stream is open. Each failure is logged and thrown as
            // MPDbException.
            if (!this.IsOpened())
            {
                string exMsg = CultureStrings.ErrTransDBNotOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.InTransaction())
            {
                string exMsg = CultureStrings.ErrTransAlreadyOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            // A read stream that marks records as read may stay open, because it is moved into the
            // new transaction below; any other open read stream blocks the start.
            if (this.IsReadStreamOpened() && !this.baseRS.MarkRecordsAsRead)
            {
                string exMsg = CultureStrings.ErrTransRSOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.IsWriteStreamOpened())
            {
                string exMsg = CultureStrings.ErrTransWSOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            try
            {
                // The flag is set only after the driver has started the transaction, so a failed
                // start leaves InTransaction false.
                this.dbConnParam.dbTrans = this.dbConnParam.dbConn.BeginTransaction(isolationLevel);
                this.dbConnParam.inTransaction = true;

                //if readstream is opened - set transaction to it's connectionstring
                if (this.baseRS.IsOpened() && this.baseRS.MarkRecordsAsRead)
                {
                    // The read stream receives the updated parameters, which now hold the
                    // transaction, so the updates that mark records as read run inside it.
                    this.baseRS.SetConnectionParam(this.dbConnParam);
                }

                //save transaction for all prepared commands
                this.SetCmdTransacion(this.dbConnParam.dbTrans);
            }
            catch (MySqlException exDb)
            {
                // On failure the transaction state is cleared and every cached command is detached
                // from any transaction.
                this.dbConnParam.dbTrans = null;
                this.dbConnParam.inTransaction = false;
                this.SetCmdTransacion(null);

                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                // Same reset for exceptions that are not driver errors.
                this.dbConnParam.dbTrans = null;
                this.dbConnParam.inTransaction = false;
                this.SetCmdTransacion(null);

                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Ends a transaction.
        /// </summary>
        /// <param name="commitTrans">True = commiting the transaction; False = rolling it back.</param>
        public void EndTransaction(bool commitTrans)
        {
            // Rolling back when no transaction is active does nothing, so error paths and Close
            // can call this without checking. Committing when no transaction is active is an
            // error. The finally block clears the transaction state even if Commit or Rollback
            // throws, so after a failed commit a new BeginTransaction can still be made.
            try
            {
                // Rollback request with no transaction: return quietly.
                if (!this.InTransaction() && !commitTrans)
                {
                    return;
                }
                // Commit request with no transaction: there is nothing to commit, so this is
                // reported as an error.
                if (!this.InTransaction() & commitTrans)
                {
                    string exMsg = CultureStrings.ErrCommit;

                    Log.Write(exMsg, Log.MessageType.Error, this);

                    throw new MPDbException(exMsg);
                }

                //commit/rollback transaction
                if (commitTrans)
                {
                    // Commits the work done on the shared connection since BeginTransaction,
                    // including the cached commands that SetCmdTransacion attached.
                    this.dbConnParam.dbTrans.Commit();
                }
                else
                {
                    this.dbConnParam.dbTrans.Rollback();
                }
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            finally
            {
                // Cached commands are detached here as well, so they do not keep a finished
                // transaction.
                this.dbConnParam.inTransaction = false;
                this.dbConnParam.dbTrans = null;
                this.SetCmdTransacion(null);
            }
        }

        /// <summary>
        /// Writes every row with no fields ignored.
        /// </summary>
        public int UpdateDir(DataTable tableSource)
        {
            return this.UpdateDir(tableSource, null);
        }

        /// <summary>
        /// Writes all rows of tableSource to the table of the same name through a write stream and
        /// returns the count that WriteRecords reports. When the caller already has a transaction,
        /// the writes join it and committing is left to the caller; otherwise a transaction is
        /// opened and closed here.
        /// </summary>
        public int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
        {
            bool selfTransCreated = false;
            int ret = 0;

            this.CheckDirAction(CultureStrings.ErrDirUpdate + tableSource.TableName, tableSource.TableName);

            try
            {
                if (!this.InTransaction())
                {
                    // The transaction has to start before the write stream opens, because
                    // BeginTransaction refuses to run while a write stream is open.
                    this.BeginTransaction();
                    selfTransCreated = true;
                }

                // Clone copies the columns and constraints without the rows; that copy is all the
                // write stream needs to set itself up.
                DataTable tableSchema = tableSource.Clone();

                this.OpenWriteStream(tableSchema);

                ret = this.WriteRecords(tableSource, fieldsToIgnore);

                // The stream is finished before the commit, so the commit is not made while the
                // stream is still open.
                this.FinishWriting();

                if (selfTransCreated)
                {this.EndTransaction(true);}
            }
            catch (MySqlException exDb)
            {
                // Only a transaction opened here is rolled back; a caller's transaction is left
                // for the caller to end.
                if (selfTransCreated)
                {this.EndTransaction(false);}

                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                if (selfTransCreated)
                {this.EndTransaction(false);}

                // An open write stream is closed, otherwise CheckAction would block every later
                // operation on this object.
                if (this.IsWriteStreamOpened())
                {
                    this.baseWS.Close();
                }

                Log.Write(ex, this);
                throw;
            }

            return ret;
        }

        /// <summary>
        /// Returns an empty table named dirName whose columns, key and constraints come from
        /// FillSchema on "select * from dirName", which reads only metadata and no rows. Exceptions
        /// other than driver errors pass through without being logged.
        /// </summary>
        public DataTable GetDirSchema(string dirName)
        {
            this.CheckDirAction(CultureStrings.ErrSchemaRetrieve + dirName, dirName);

            try
            {
                DataTable tableSchema = new DataTable(dirName);
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                // The name is placed into the SQL text as it is, so it must be a valid table name.
                cmd.CommandText = "select * from " + dirName;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(tableSchema, SchemaType.Source);

                return tableSchema;
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
        }

        public DataTable GetDir(string dirName)
        {
            // Whole table, with no condition, no order, no sale area filter and no marking.
            return this.GetDir(dirName,"","","",false);
        }

        public DataTable GetDir(string dirName, int topCount)
        {
            // The first topCount rows, with no condition or order.
            return this.GetDir(dirName, topCount,"","");
        }

        /// <summary>
        /// The query text comes from GetDirBuildQuery with the condition, the order and topCount.
        /// FillSchema runs before Fill, so the returned table carries the source key and column
        /// constraints along with the rows.
        /// </summary>
        public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
        {
            this.CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);

            try
            {
                string query = MySqlBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, "", topCount);

                DataTable tableDir = new DataTable(dirName);
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(tableDir, SchemaType.Source);
                da.Fill(tableDir);

                return tableDir;
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Gets directory content by condition and order.
        /// </summary>
        /// <param name="dirName">Directory name.</param>
        /// <param name="condWhere">Condition for selecting data.</param>
        /// <param name="condOrder">Directory order for data retrieving.</param>
        /// <param name="saleAreaID">Sale area ID to filter records with.</param>
        /// <param name="markRecordsAsRead">
        /// <para>true - enables using of <see cref="ITableReadStream.MarkRecordsAsRead"
        /// path="/member"/></para>
        /// <para>false - doesn't use of <see cref="ITableReadStream.MarkRecordsAsRead"
        /// path="/member"/></para>
        /// </param>
        /// <returns>
        /// Directory content - <see cref="System.Data.DataTable"/> object.
        /// </returns>
        public DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
        {
            bool selfTransCreated = false; //true - when transaction is created inside; for proper commit/rollback
            this.CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);

            try
            {
                // The query is built from the condition, the order and the sale area filter; no
                // row limit is passed.
                string query = MySqlBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);

                //if there is not open transaction and MarkRecordsAsRead flag==true, then we should open it
                if (!this.InTransaction() & markRecordsAsRead)
                {
                    // A transaction is opened here only when marking is requested and none is
                    // active, so fetching and marking are committed together.
                    this.BeginTransaction();
                    selfTransCreated = true;
                }

                DataTable tableDir = new DataTable(dirName);
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(tableDir, SchemaType.Source);
                da.Fill(tableDir);

                //readstream locking implementation
                if (markRecordsAsRead)
                {
                    // Marking uses the shared parameters, which at this point carry the active
                    // transaction, whether it was opened here or by the caller.
                    MySqlBaseHelper.MarkRecordsAsRead(tableDir, this.dbConnParam);
                }

                // The table is returned only after a transaction opened here has been committed.
                if (selfTransCreated)
                {this.EndTransaction(true);}

                return tableDir;
            }
            catch (MySqlException exDb)
            {
                // A transaction opened here is rolled back, so no records are left marked when the
                // read failed.
                if (selfTransCreated)
                {this.EndTransaction(false);}

                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                // Same rollback for failures that are not driver errors.
                if (selfTransCreated)
                {this.EndTransaction(false);}

                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Runs the cached prepared command, preparing it first if it is not cached yet, after
        /// copying the current parameter values from prepQuery into it. With needSchema, a separate
        /// command with the same text and freshly built parameters runs FillSchema on the result
        /// table, so the prepared command is used only for the data fill. Without it, Fill alone
        /// decides the columns.
        /// </summary>
        DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
        {
            MySqlCommand cmd = null;

            this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

            try
            {
                // AddAndPrepare repeats the connection and stream checks before caching the
                // command.
                if (!this.preparedCmdList.ContainsKey(prepQuery))
                {this.AddAndPrepare(prepQuery);}
                cmd = (MySqlCommand)this.preparedCmdList[prepQuery];
                // The cached command keeps its parameter objects; only their values are refreshed
                // on each call.
                MySqlBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

                DataTable tableData = new DataTable();
                if (needSchema)
                {
                    MySqlCommand selectSchemaCmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                    selectSchemaCmd.CommandText = cmd.CommandText;
                    // The schema command needs its own parameter collection, because a parameter
                    // object can belong to only one command's collection.
                    MySqlBaseHelper.FillParameterCollection(selectSchemaCmd.Parameters, prepQuery, this.dbConnParam);

                    MySqlDataAdapter daTmp = new MySqlDataAdapter(selectSchemaCmd);
                    daTmp.FillSchema(tableData, SchemaType.Source);
                }

                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.Fill(tableData);
                return tableData;
            }
            catch (MySqlException exDb)
            {
                // The error message includes the command text as GetQueryForLog renders it, so the
                // failing query can be seen in the log.
                string cmdTextBackup = MySqlBaseHelper.GetQueryForLog(cmd);
                string msg = MySqlBaseHelper.FormatError(exDb, cmdTextBackup);

                Log.Write(msg, Log.MessageType.Error, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Reads through the read stream and returns at most topCount rows; per ReadRecords, 0
        /// means no limit. The finally block closes the stream even when reading throws, so later
        /// calls are not blocked. The end-of-stream flag is discarded.
        /// </summary>
        DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
        {
            this.OpenReadStream(prepQuery);
            try
            {
                bool isEof;
                return this.ReadRecords(topCount, out isEof);
            }
            finally
            {
                this.FinishReading();
            }
        }

        /// <summary>
        /// Makes two passes: the first open only obtains the result schema and is closed at once.
        /// Its primary key and unique flags are then removed, so result rows that repeat key values
        /// can still be loaded, and the stream is reopened with that relaxed schema to read at most
        /// topCount rows.
        /// </summary>
        public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
        {
            DataTable tableSchema = this.OpenReadStream(prepQuery);
            this.FinishReading();

            //key and unique constraints are not applied to the query result
            tableSchema.PrimaryKey = new DataColumn[0];
            ClearUniqueColumns(tableSchema);

            // Reopened with the caller's schema, so the rows are loaded into that prepared table
            // layout.
            this.OpenReadStream(prepQuery, tableSchema);
            try
            {
                bool isEof;
                return this.ReadRecords(topCount, out isEof);
            }
            finally
            {
                this.FinishReading();
            }
        }

        /// <summary>
        /// Builds "update dirName SET name=value,... [where cond]" from dirFields and returns the
        /// number of affected rows. Each value is passed through NormalizeValue and written into
        /// the SQL text, not bound as a parameter. Example: fields A and B with cond "ID=5" give
        /// "update T SET A=&lt;a&gt;,B=&lt;b&gt; where ID=5", with the pairs in the Hashtable's
        /// enumeration order, which is unspecified.
        /// </summary>
        public int ModifyDir(string dirName, Hashtable dirFields, string cond)
        {
            MySqlCommand cmd = null;
            
            this.CheckDirAction(CultureStrings.ErrDirUpdate + dirName, dirName);

            try
            {
                // cond must not be null, since Trim is called on it. An empty or all-blank
                // condition adds no where clause, so every row of the table is updated.
                cond = cond.Trim();
                
                StringBuilder query = new StringBuilder("update " + dirName + " SET ");

                // An empty dictionary is rejected, because "SET" followed by nothing is not valid
                // SQL. This exception is not a driver error, so it passes through the catch below
                // without being logged.
                if (dirFields.Count.Equals(0))
                {
                    throw new MPDbException(string.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName));
                }

                // index runs from 1 to Count and places a comma after every pair except the last;
                // with three fields, commas follow the first and second pairs only.
                short index = 1;
                foreach (DictionaryEntry field in dirFields)
                {
                    // Keys and values must be strings; any other type makes the cast throw
                    // InvalidCastException.
                    string fieldName = (string)field.Key;
                    string fieldValue = (string)field.Value;

                    fieldName.Trim();
                    // A field with an empty name is rejected before any SQL is sent.
                    if (fieldName.Length == 0)
                    {
                        string exMsg = string.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);

                        Log.Write(exMsg, Log.MessageType.Error, this);

                        throw new MPDbException(exMsg);
                    }

                    fieldValue = NormalizeValue(fieldValue);

                    query.Append(fieldName + "=" + fieldValue);
                    if (index < dirFields.Count)
                    {
                        query.Append(",");
                    }

                    index++;
                }

                // The where clause is added only when a condition remains after trimming.
                if (cond.Length>0)
                {
                    query.Append(" where " + cond);
                }

                cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query.ToString();

                return cmd.ExecuteNonQuery();
            }
            catch( MySqlException exDb )
            {
                // cmd is still null when the failure happened before the command was created; the
                // message then carries no query text.
                string exMsg = "";
                if ( cmd != null )
                {
                    exMsg = "SQL Query=\""+cmd.CommandText+"\"";
                }
                exMsg = MySqlBaseHelper.FormatError( exDb, exMsg );

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException( exMsg, exDb );
            }
        }

        /// <summary>
        /// Counts rows of information_schema.tables for the schema recorded at Open whose
        /// upper-cased name equals the upper-cased dirName, so the match ignores case. Both values
        /// are bound as parameters. There is no CheckAction here, so the stream checks do not
        /// apply, and Open calls it before the system log command exists.
        /// </summary>
        public bool HasDir(string dirName)
        {
            try
            {
                dirName = dirName.ToUpper();
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                
                cmd.CommandText 
                    = "select count(*) from information_schema.tables where table_schema=@dbName and upper(table_name)=@dirName";
                cmd.Parameters.Add("@dbName", MySqlDbType.VarChar).Value = this.dbConnParam.dbName;
                cmd.Parameters.Add("@dirName", MySqlDbType.VarChar).Value = dirName;

                // ExecuteScalar returns the count: 0 means the table is missing, and any other
                // value means it exists.
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                {
                    return false;
                }
                
                return true;
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
        }

        /// <summary>
        /// deleteAll true removes every row; false removes only the rows whose DELFLAG column
        /// equals 1. Returns the number of deleted rows.
        /// </summary>
        public int ClearDir(string dirName, bool deleteAll)
        {
            MySqlCommand cmd = null;

            this.CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

            try
            {
                int numberDeleted = 0;

                cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);

                if (deleteAll)
                {
                    cmd.CommandText = "delete from " + dirName;
                    numberDeleted = cmd.ExecuteNonQuery();
                }
                else
                {
                    cmd.CommandText = "delete from " + dirName + " where DELFLAG=1";
                    numberDeleted = cmd.ExecuteNonQuery();
                }

                return numberDeleted;
            }
            catch( MySqlException exDb )
            {
                string exMsg = "";
                if ( cmd != null )
                {
                    exMsg = "SQL Query=\""+cmd.CommandText+"\"";
                }
                exMsg = MySqlBaseHelper.FormatError( exDb, exMsg );

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException( exMsg, exDb );
            }
        }

        /// <summary>
        /// An empty or all-blank condition deletes every row, otherwise only the rows matching it;
        /// condWhere must not be null, since Trim is called on it. Returns the number of deleted
        /// rows.
        /// </summary>
        public int ClearDir(string dirName, string condWhere)
        {
            MySqlCommand cmd = null;

            this.CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

            try
            {
                int numberDeleted = 0;

                cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);

                if (condWhere.Trim().Length == 0)
                {
                    cmd.CommandText = "delete from " + dirName;
                    numberDeleted = cmd.ExecuteNonQuery();
                }
                else
                {
                    cmd.CommandText = "delete from " + dirName + " where " + condWhere;
                    numberDeleted = cmd.ExecuteNonQuery();
                }

                return numberDeleted;
            }
            catch( MySqlException exDb )
            {
                string exMsg = "";
                if ( cmd != null )
                {
                    exMsg = "SQL Query=\""+cmd.CommandText+"\"";
                }
                exMsg = MySqlBaseHelper.FormatError( exDb, exMsg );

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException( exMsg, exDb );
            }
        }

        /// <summary>
        /// Deletes the rows of dirToDel from the table of the same name one at a time, matching
        /// them by the live table's primary key, and returns the total of affected rows. With
        /// delMarked, only rows in the Deleted state are sent; without it, every row is. All
        /// deletes run inside one transaction, opened here when none is active.
        /// </summary>
        public int ClearDir(DataTable dirToDel, bool delMarked)
        {
            MySqlCommand cmd = null;
            bool selfTransCreated = false;
            int ret = 0;

            this.CheckDirAction(CultureStrings.ErrRecordsDel + dirToDel.TableName, dirToDel.TableName);

            try
            {
                // An empty table returns 0 before any query runs.
                if (dirToDel.Rows.Count == 0)
                {return 0;}

                string tableSearchQuery = "select * from " + dirToDel.TableName;
                cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = tableSearchQuery;
                DataTable dirSchema = new DataTable(dirToDel.TableName);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(dirSchema, SchemaType.Source);

                // Without a primary key on the live table, the rows cannot be located, so the call
                // fails.
                if (dirSchema.PrimaryKey.Length == 0)
                {
                    string exMsg = CultureStrings.ErrRecordsDel + dirToDel.TableName + CultureStrings.ErrPKAbsent;

                    Log.Write(exMsg, Log.MessageType.Error, this);

                    throw new MPDbException(exMsg);
                }

                //checks if dirToDel is proper for directory - has PK fields of proper types
                MySqlBaseHelper.CheckSchema(dirSchema, dirToDel);

                //we should change column types according to their destination types
                BaseColTypeInfo[] tableColInfo = MySqlBaseHelper.FillColumnsType(dirToDel.TableName, this.dbConnParam);

                //delete old parameters
                cmd.Parameters.Clear();
                // The same command object is reused for the delete, now with typed key parameters.
                MySqlParameterCollection cmdParam = cmd.Parameters;

                //create delete query - ready to use
                DataColumn[] tableKey = dirSchema.PrimaryKey;
                // Example: a key of ID and CODE gives "delete from  T where ID=@ID and
                // CODE=@CODE", with one parameter per key column.
                StringBuilder deleteQuery = new StringBuilder("delete from  " + dirSchema.TableName + " where ");
                for (int i = 0; i < tableKey.Length; i++)
                {
                    if (i > 0)
                    {
                        deleteQuery.Append(" and ");
                    }
                    deleteQuery.Append(tableKey[i].ColumnName);
                    deleteQuery.Append("=@");
                    deleteQuery.Append(tableKey[i].ColumnName);

                    StringBuilder parameterName = new StringBuilder("@");
                    parameterName.Append(tableKey[i].ColumnName);

                    // The column type info is indexed by the key column's ordinal in the live
                    // table, so the array from FillColumnsType must follow the table's column
                    // order.
                    BaseColTypeInfo colInfo = tableColInfo[tableKey[i].Ordinal];
                    int Size = tableKey[i].MaxLength;
                    // MaxLength is -1 for columns without a length limit, and that is clamped to 0
                    // before it is used as the parameter size.
                    if (Size<0)Size=0;

                    MySqlParameter param = new MySqlParameter(
                        parameterName.ToString(),
                        colInfo.DataType,
                        Size);
	                
                    // Precision and scale are set only for types that have them, such as decimals.
                    if (colInfo.hasPrecision)
	                {
                        param.Precision = colInfo.Precision;
                        param.Scale = colInfo.Scale;
                    }
                    cmdParam.Add(param);
                }

                cmd.CommandText = deleteQuery.ToString();

                //if we are not in transaction - create one
                if (!this.InTransaction())
                {
                    // The command was created before this transaction started, and
                    // SetCmdTransacion updates only cached commands, so the transaction is
                    // attached to this local command by hand.
                    this.BeginTransaction();
                    cmd.Transaction = this.dbConnParam.dbTrans;
                    selfTransCreated = true;
                }
                
                //executing deleting of records
                foreach (DataRow row in dirToDel.Rows)
                {
                    // Rows that are not in the Deleted state are skipped only when delMarked is
                    // set.
                    if (!delMarked || row.RowState == DataRowState.Deleted)
                    {
                        for (int i = 0; i < tableKey.Length; i++)
                        {
                            if (row.RowState == DataRowState.Deleted)
                            {
                                // A row in the Deleted state throws when its current values are
                                // read, so its key is taken from the Original version.
                                cmd.Parameters["@" + tableKey[i].ColumnName].Value =
                                    row[tableKey[i].ColumnName, DataRowVersion.Original];
                            }
                            else
                            {
                                cmd.Parameters["@" + tableKey[i].ColumnName].Value = row[tableKey[i].ColumnName];
                            }
                        }
                        // A key that matches no row adds 0 to the total.
                        ret += cmd.ExecuteNonQuery();
                    }
                }

                // Committed only when the transaction was opened here.
                if (selfTransCreated)
                {this.EndTransaction(true);}

                return ret;
            }
            catch (MySqlException exDb)
            {
                // A transaction opened here is rolled back, so no partial deletion is left behind.
                if (selfTransCreated)
                {this.EndTransaction(false);}

                string exErr = "";
                // When the command exists, its query text is added to the logged message.
                if (cmd != null)
                {
                    string queryText = MySqlBaseHelper.GetQueryForLog(cmd);
                    exErr = MySqlBaseHelper.FormatError(exDb, queryText);
                }
                else
                {
                    exErr = MySqlBaseHelper.FormatError(exDb);
                }

                Log.Write(exErr, Log.MessageType.Error, this);

                throw new MPDbException(exErr, exDb);
            }
            catch (Exception ex)
            {
                // Same rollback for failures that are not driver errors, such as a schema mismatch
                // reported by CheckSchema.
                if (selfTransCreated)
                {this.EndTransaction(false);}

                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Reads the flag that BeginTransaction sets and EndTransaction clears.
        /// </summary>
        public bool InTransaction()
        {
            return this.dbConnParam.inTransaction;
        }

        /// <summary>
        /// Stream reading and writing are always available with this provider.
        /// </summary>
        public bool SupportsStreamIO()
        {
            return true;
        }

        /// <summary>
        /// True only when a connection exists and its state is Open; a connection that is closed or
        /// broken counts as not opened.
        /// </summary>
        public bool IsOpened()
        {
            return (this.dbConnParam.dbConn != null) &&
                (this.dbConnParam.dbConn.State == ConnectionState.Open);
        }

        /// <summary>
        /// Returns the server version string reported by the open connection; it fails when the
        /// connection is not open.
        /// </summary>
        public string GetRDMSVersion()
        {
            try
            {
                if (!this.IsOpened())
                {
                    string exMsg = CultureStrings.ErrDBVersion;

                    Log.Write(exMsg, Log.MessageType.Error, this);

                    throw new MPDbException(exMsg);
                }

                return this.dbConnParam.dbConn.ServerVersion;
            }
            catch (MySqlException exDb)
            {
                string exMsg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
        }

        public string GetRDMSName()
        {
            return "MySQL";
        }

        /// <summary>
        /// Negative values are rejected, and 0 is accepted. The change is refused while a stream is
        /// open. The new value is used for commands created later and is applied at once to the
        /// system log insert.
        /// </summary>
        public void SetTimeout(int timeout)
        {
            if (timeout < 0)
            {
                string exMsg = string.Format(CultureStrings.ErrQueryTimeoutInvalid, timeout);

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.IsReadStreamOpened())
            {
                string exMsg = CultureStrings.ErrQueryTimeoutRSOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.IsWriteStreamOpened())
            {
                string exMsg = CultureStrings.ErrQueryTimeoutWSOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            // Commands built afterwards from dbConnParam, as SaveToDataSyncLog does, read this
            // value.
            this.dbConnParam.dbTimeout = timeout;
            this.SetCommandsTimeout(timeout);
        }

        /// <summary>
        /// Returns the stored value, not one read back from any command.
        /// </summary>
        public int GetTimeout()
        {
            return this.dbConnParam.dbTimeout;
        }

        public DBType GetEngineType()
        {
            return DBType.MySql;
        }

        /// <summary>
        /// Fills the prepared system log insert and runs it; if a transaction is active, the insert
        /// is part of it, because SetCmdTransacion attaches this command. The connection must be
        /// open, and CheckSysLog runs before the prepared command is used. Driver errors are
        /// wrapped without being logged, which keeps logging failures out of the log itself.
        /// </summary>
        public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData)
        {
            try
            {
                if (!this.IsOpened())
                {
                    throw new MPDbException(CultureStrings.ErrLogWrite);
                }

                this.CheckSysLog();

                MySqlParameterCollection cmdParam = this.cmdSysLog.Parameters;

                // Example: with a limit of 2048, a 3000-character text keeps only its first 2048
                // characters. eventData must not be null, since its Length is read.
                if (eventData.Length > this.sysLogDataMaxLen)
                {
                    eventData = eventData.Substring(0, this.sysLogDataMaxLen);
                }
                cmdParam["@" + SyncConst.SysLog.SystemID].Value = systemID;
                cmdParam["@" + SyncConst.SysLog.SAreaID].Value = sAreaID;
                cmdParam["@" + SyncConst.SysLog.CashierID].Value = cashierID;
                cmdParam["@" + SyncConst.SysLog.EventCode].Value = eventCode;
                cmdParam["@" + SyncConst.SysLog.EventData].Value = eventData;
                // The event time is the local current time formatted by DateTimeHelper.ToLogDate,
                // matching the string parameter defined in CreateSysLogCmd.
                cmdParam["@" + SyncConst.SysLog.EventTime].Value = DateTimeHelper.ToLogDate(DateTime.Now);

                // ExecuteScalar runs the insert, and its result is ignored.
                this.cmdSysLog.ExecuteScalar();
            }
            catch (MySqlException exDb)
            {
                throw new MPDbException(MySqlBaseHelper.FormatError(exDb), exDb);
            }
        }

        /// <summary>
        /// Builds a new command on each call: it first reads the sync log schema to learn the event
        /// data column's max length, then fits eventData to that length, then inserts system ID,
        /// time, action and data as bound parameters. If a transaction is active, the insert joins
        /// it. The finally block detaches the command from the connection even on failure.
        /// </summary>
        public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
        {
            MySqlCommand cmd = null;

            try
            {
                if (!this.IsOpened())
                {
                    throw new MPDbException(CultureStrings.ErrLogWrite);
                }

                // The command comes straight from the connection, so the timeout and transaction
                // are set on it by hand below.
                cmd = this.dbConnParam.dbConn.CreateCommand();
                cmd.CommandTimeout = this.dbConnParam.dbTimeout;
                if (this.dbConnParam.inTransaction)
                {
                    cmd.Transaction = this.dbConnParam.dbTrans;
                }

                cmd.CommandText = "select * from " + SyncConst.DataSyncLog.TableName;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                DataTable tableSchema = new DataTable(SyncConst.DataSyncLog.TableName);
                da.FillSchema(tableSchema, SchemaType.Source);

                string eventTime = DateTimeHelper.ToLogDate(DateTime.Now);
                // The length limit comes from the live schema on every call, so it follows the
                // current column definition.
                int dataMaxLen = tableSchema.Columns[SyncConst.DataSyncLog.EventData].MaxLength;

                //normalizing of eventData
                eventData = NormalizeString(eventData, dataMaxLen);
	    
                //inserting ...
                cmd.CommandText = string.Format(
                    "insert into {0} ({1},{2},{3},{4}) values(@SYSTEMID,@EVENTTIME,@SYNCACTION,@EVENTDATA)",
                    SyncConst.DataSyncLog.TableName,
                    SyncConst.DataSyncLog.SystemID,
                    SyncConst.DataSyncLog.EventTime,
                    SyncConst.DataSyncLog.SyncAction,
                    SyncConst.DataSyncLog.EventData
                    );
                // The same command is reused for the insert, with its parameter collection cleared
                // first.
                cmd.Parameters.Clear();
                cmd.Parameters.Add("@SYSTEMID", MySqlDbType.Int32).Value = systemID;
                cmd.Parameters.Add("@EVENTTIME", MySqlDbType.VarChar).Value = eventTime;
                cmd.Parameters.Add("@SYNCACTION", MySqlDbType.Int32).Value = eventCode;
                cmd.Parameters.Add("@EVENTDATA", MySqlDbType.VarChar).Value = eventData;

                cmd.ExecuteScalar();
            }
            catch (MySqlException exDb)
            {
                throw new MPDbException(MySqlBaseHelper.FormatError(exDb), exDb);
            }
            finally
            {
                // The command is detached so it no longer refers to the connection after this
                // method returns.
                if (cmd != null)
                {cmd.Connection = null;}
            }
        }

        /// <summary>
        /// Factory method for 
        /// <see cref="QuaneRen.MP2003.Globals.IMPDataBaseService.CreateSchemaProvider"/>.
        /// </summary>
        /// <returns>
        /// <para>If database has no implementation because it is not supported or does not need
        /// it - <code>null</code> will be returned.</para>
        /// <para>If database has implementation - a new instance of
        /// <see cref="ISchemaProvider"/> interface will ne returned.</para>
        /// </returns>
        public ISchemaProvider CreateSchemaProvider()
        {
            return null;
        }

        #endregion Public Methods

        #region public IMPDataBaseReadStream implementation

        /// <summary>
        /// After the checks, the work is handed to the read stream with the shared parameters; the
        /// table that the stream's Open returns is passed back. Until FinishReading is called,
        /// CheckAction blocks other operations on this object.
        /// </summary>
        public DataTable OpenReadStream(string dirName, string condWhere,
            string condOrder, string saleAreaID, bool markRecordsAsRead)
        {
            this.CheckDirAction(CultureStrings.ErrOpenRSForDir + dirName, dirName);

            return this.baseRS.Open(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead, this.dbConnParam);
        }

        /// <summary>
        /// Uses the cached prepared command, preparing it if needed, and refreshes its parameter
        /// values before the read stream opens over it.
        /// </summary>
        public DataTable OpenReadStream(PrepQuery prepQuery)
        {
            this.CheckAction(CultureStrings.ErrOpenRS);

            if (!this.preparedCmdList.ContainsKey(prepQuery))
            {this.AddAndPrepare(prepQuery);}
            MySqlCommand cmd = (MySqlCommand)this.preparedCmdList[prepQuery];
            MySqlBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

            return this.baseRS.Open(cmd, this.dbConnParam);
        }

        /// <summary>
        /// Same as the overload above, but the read stream fills the schema given by the caller;
        /// GetDir with needSchema and topCount relies on this.
        /// </summary>
        public void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema)
        {
            this.CheckAction(CultureStrings.ErrOpenRS);

            if (!this.preparedCmdList.ContainsKey(prepQuery))
            {this.AddAndPrepare(prepQuery);}
            MySqlCommand cmd = (MySqlCommand)this.preparedCmdList[prepQuery];
            MySqlBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

            this.baseRS.Open(cmd, this.dbConnParam, tableSchema);
        }

        /// <summary>
        /// Finishes reading from opened read stream.
        /// </summary>
        public void FinishReading()
        {
            // Closes the read stream so that CheckAction lets other operations run again.
            this.baseRS.Close();
        }

        /// <summary>
        /// Retrieves data from current position of opened read stream and moves current position to
        /// the next record.
        /// </summary>
        /// <param name="maxRecCount">
        ///	Maximum count of records to be read.
        ///	<para>0 - unlimited.</para>
        ///	<para>X - read maximum X records.</para>
        /// </param>
        /// <param name="isEof">
        /// False if the read stream is not at the end of stream, true if it is.
        /// </param>
        /// <returns>Data retrieved as <see cref="DataTable"/> object.</returns>
        public DataTable ReadRecords(int maxRecCount, out bool isEof)
        {
            // Reading is allowed only while a read stream is open.
            if (!this.IsReadStreamOpened())
            {
                string exMsg = CultureStrings.ErrRSNotOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            // maxRecCount of 0 reads all remaining rows, as documented above.
            return this.baseRS.ReadRecords(maxRecCount, out isEof);
        }

        /// <summary>
        /// Checks if the read stream is opened.
        /// </summary>
        /// <returns>True if it is, false if it is not.</returns>
        public bool IsReadStreamOpened()
        {
            // Reports the state of the single read stream.
            return this.baseRS.IsOpened();
        }

        #endregion

        #region public IMPDataBaseWriteStream implementation

        /// <summary>
        /// Closes the write stream so that CheckAction lets other operations run again.
        /// </summary>
        public void FinishWriting()
        {
            this.baseWS.Close();
        }

        /// <summary>
        /// No fields ignored and no DELFLAG processing.
        /// </summary>
        public int WriteRecords(DataTable tableSource)
        {
            return this.WriteRecords(tableSource, null);
        }

        /// <summary>
        /// A write stream must already be open. fieldsToIgnore and proceedDelflag are passed on to
        /// the stream unchanged, and its count is returned.
        /// </summary>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
        {
            if (!this.IsWriteStreamOpened())
            {
                string exMsg = string.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            int count = this.baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);

            return count;
        }

        /// <summary>
        /// DELFLAG processing is off.
        /// </summary>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
        {
            return this.WriteRecords(tableSource, fieldsToIgnore, false);
        }

        /// <summary>
        /// A new write stream object is created every time. The cache key is built from the
        /// lower-cased table name, so "Goods" and "GOODS" both map to "WS: goods" and share one
        /// command set. On the first open for a table, the stream builds its commands from the
        /// schema and they are stored; on later opens, the stored set is reused. Stored sets are
        /// also updated by SetCmdTransacion when a transaction starts or ends.
        /// </summary>
        public void OpenWriteStream(DataTable tableSchema)
        {
            this.CheckDirAction(CultureStrings.ErrOpenWS + tableSchema.TableName, tableSchema.TableName);

            this.baseWS = new DataBaseWriteStream();
            string prepKey = "WS: " + tableSchema.TableName.ToLower();
            WriteStreamData wsData = null;
            if (this.writeStreamCmdList.ContainsKey(prepKey))
            {
                wsData = (WriteStreamData)this.writeStreamCmdList[prepKey];
            }

            //if wsData were not founded - creating new by base ...., else - taking it from our internal stream
            if (wsData == null)
            {
                this.baseWS.Open(tableSchema, this.dbConnParam);
                // The stored set is what later opens for this table reuse and what
                // SetCmdTransacion updates.
                this.writeStreamCmdList[prepKey] = this.baseWS.CreateWriteStreamData();
            }
            else
            {
                // The stored set is reused, so the commands are not built again for this table.
                this.baseWS.Open(wsData, this.dbConnParam);
            }
        }

        public bool IsWriteStreamOpened()
        {
            return this.baseWS.IsOpened();
        }

        #endregion

        #region public IMPBaseKeysHolder implementation

        /// <summary>
        /// For each row of the PK holder table, finds the current maximum of the named numeric
        /// column in the named table and raises the stored last key to that maximum when it is
        /// lower. Everything runs in a Serializable transaction opened here. Rows naming a missing
        /// table, a missing column or a non-numeric column are logged as warnings and skipped.
        /// Example: a stored value of 100 with a column maximum of 120 becomes 120; with a maximum
        /// of 90 it stays 100.
        /// </summary>
        public void SyncKeys()
        {
            this.CheckAction(CultureStrings.ErrPKSync);

            // The holder table must exist before anything is locked.
            if (!this.HasDir(DBConst.PkHolder.TableName))
            {
                string exMsg = string.Format(CultureStrings.ErrPKSyncTableAbsent, DBConst.PkHolder.TableName);

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            // This method commits on its own, so it cannot run inside a caller's transaction.
            if (this.InTransaction())
            {
                string exMsg = CultureStrings.ErrPKSyncTransOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            try
            {
                this.BeginTransaction(IsolationLevel.Serializable);

                //table - kind of " synchro-object "
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                // "for update" locks the holder rows until the commit, so other sessions cannot
                // change them while the maxima are being applied.
                cmd.CommandText = "select * from " + DBConst.PkHolder.TableName + " for update";
                DataTable tablePKHolder = new DataTable(DBConst.PkHolder.TableName);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(tablePKHolder, SchemaType.Source);
                da.Fill(tablePKHolder);

                // With no holder rows, there is nothing to update; the empty transaction is
                // committed.
                if (tablePKHolder.Rows.Count == 0)
                {
                    this.EndTransaction(true);
                    return;
                }

                foreach (DataRow curRow in tablePKHolder.Rows)
                {
                    // Both columns must hold strings; any other value makes the cast throw, which
                    // rolls back everything done so far.
                    string pkTableName = (string)curRow[DBConst.PkHolder.pkTableName];
                    string pkFieldName = (string)curRow[DBConst.PkHolder.pkFieldName];

                    if (!this.HasDir(pkTableName))
                    {
                        string exMsg = string.Format(CultureStrings.ErrPKSyncTableAbsent, pkTableName);

                        Log.Write(exMsg, Log.MessageType.Warning, this);
                        continue;
                    }

                    //Retrieving column schema
                    cmd.CommandText = ("select * from " + pkTableName);
                    MySqlDataAdapter daTable = new MySqlDataAdapter(cmd);
                    DataTable tableSource = new DataTable(pkTableName);
                    daTable.FillSchema(tableSource, SchemaType.Source);

                    //searching for PK column
                    DataColumn column = null;
                    foreach (DataColumn col in tableSource.Columns)
                    {
                        // Column names are compared ignoring case.
                        if (string.Compare(col.ColumnName, pkFieldName, true) == 0)
                        {
                            column = col;
                            break;
                        }
                    }
                    if (column == null)
                    {
                        string exMsg = string.Format(CultureStrings.ErrPKSyncColNotFound, pkTableName, pkFieldName);

                        Log.Write(exMsg, Log.MessageType.Warning, this);
                        continue;
                    }

                    //checking column type
                    Type dataType = column.DataType;
                    // A maximum can only be taken from a numeric column, so other types are
                    // skipped with a warning.
                    if (!this.IsNumeric(dataType))
                    {
                        string exMsg = string.Format(
                            CultureStrings.ErrPKSyncColTypeInvalid, pkTableName, pkFieldName, dataType.ToString());

                        Log.Write(exMsg, Log.MessageType.Warning, this);
                        continue;
                    }

                    //Getting maximum value of PK
                    cmd.CommandText = "select max(" + column.ColumnName + ") from " + pkTableName;
                    object maxObj = cmd.ExecuteScalar();
                    long maxPK = 0;
                    // An empty table gives DBNull, which becomes 0; the update then changes only a
                    // stored value below 0.
                    if (!(maxObj is DBNull))
                    {
                        maxPK = Convert.ToInt64(maxObj);
                    }

                    //updating PK value
                    cmd.CommandText = string.Format(
                        "update {0} set {1}={2} where {3}=@PKTABLENAME and {4}=@PKFIELDNAME and {1}<{2}",
                        DBConst.PkHolder.TableName,
                        DBConst.PkHolder.lastPK, maxPK,
                        DBConst.PkHolder.pkTableName,
                        DBConst.PkHolder.pkFieldName);
                    // Parameters are cleared before and after, because the same command is reused
                    // for the next table's schema read and maximum query, which take none.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add("@PKTABLENAME", MySqlDbType.VarChar).Value = pkTableName;
                    cmd.Parameters.Add("@PKFIELDNAME", MySqlDbType.VarChar).Value = pkFieldName;
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }

                // All updates become visible together when the transaction commits.
                this.EndTransaction(true);
            }
            catch (MySqlException exDb)
            {
                // Any failure rolls back every update made in this run.
                this.EndTransaction(false);

                string exMsg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                this.EndTransaction(false);

                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Adds count to the stored last key of the (table, field) row, reads the row back, and
        /// returns the count consecutive values ending at the new last key. Example: a stored value
        /// of 100 and count 3 become 103, and the result is 101, 102, 103. It runs in its own
        /// RepeatableRead transaction, so it refuses to run inside a caller's transaction and
        /// rejects a count below 1.
        /// </summary>
        public int[] ReservePK(string tableName, string fieldName, int count)
        {
            this.CheckAction(CultureStrings.ErrPKReserve);
            if (this.InTransaction())
            {
                string exMsg = CultureStrings.ErrPKReserveTransOpened;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }

            // A count of 0 or less would produce an empty or negative-sized reservation, so it is
            // rejected.
            if (count < 1)
            {
                string exMsg = CultureStrings.ErrPKReserveNumZerro;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            try
            {
                this.BeginTransaction(IsolationLevel.RepeatableRead);

                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = string.Format(
                    "update {0} set {1}={1}+{2} where {3}=@PKTABLENAME and {4}=@PKFIELDNAME",
                    DBConst.PkHolder.TableName,
                    DBConst.PkHolder.lastPK, count,
                    DBConst.PkHolder.pkTableName,
                    DBConst.PkHolder.pkFieldName);
                // The whole SQL text is upper-cased, including the holder table and column names;
                // the parameter names are already upper-case, so they still match.
                cmd.CommandText = cmd.CommandText.ToUpper();
                // Table and field names are compared in upper case; a null name is replaced with
                // an empty string.
                cmd.Parameters.Add("@PKTABLENAME", MySqlDbType.VarChar).Value =
                    tableName == null ? "" : tableName.ToUpper();
                cmd.Parameters.Add("@PKFIELDNAME", MySqlDbType.VarChar).Value =
                    fieldName == null ? "" : fieldName.ToUpper();
                // The increment comes before the read inside one transaction, so the value read
                // back already includes this reservation.
                cmd.ExecuteNonQuery();

                cmd.CommandText = string.Format(
                    "select * from {0} where {1}=@PKTABLENAME and {2}=@PKFIELDNAME",
                    DBConst.PkHolder.TableName,
                    DBConst.PkHolder.pkTableName,
                    DBConst.PkHolder.pkFieldName);
                cmd.CommandText = cmd.CommandText.ToUpper();
                DataTable tablePKHolder = new DataTable(DBConst.PkHolder.TableName);
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.Fill(tablePKHolder);

                // No holder row for this table and field means the update changed nothing; the
                // call fails and is rolled back.
                if (tablePKHolder.Rows.Count == 0)
                {
                    string exMsg = string.Format(
                        CultureStrings.ErrPKReserveColNotFound, tableName, fieldName, DBConst.PkHolder.TableName);

                    Log.Write(exMsg, Log.MessageType.Error, this);

                    throw new MPDbException(exMsg);
                }

                int[] reservedPKs = new int[count];
                // The first reserved value is the new last key minus count plus one.
                int curPK = Convert.ToInt32(tablePKHolder.Rows[0][DBConst.PkHolder.lastPK]) - count + 1;
                for (int i = 0; i < count; i++)
                {
                    reservedPKs[i] = curPK + i;
                }

                // The reservation is kept only once the increment is committed.
                this.EndTransaction(true);

                return reservedPKs;
            }
            catch (MySqlException exDb)
            {
                // On failure, the increment is rolled back and no values are handed out.
                this.EndTransaction(false);

                string exMsg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                this.EndTransaction(false);

                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Reserves a single value and returns it.
        /// </summary>
        public int ReservePK(string tableName, string fieldName)
        {
            return this.ReservePK(tableName, fieldName, 1)[0];
        }

        #endregion

        #region IMPDbCommandExecuter Members

        /// <summary>
        /// Does nothing when the query is already cached. Otherwise it creates a command on the
        /// shared connection, replaces the query's parameter prefix character with '@', the MySQL
        /// parameter marker, builds the parameter collection from prepQuery, and calls Prepare only
        /// when there are parameters. The command is cached under prepQuery until the connection is
        /// closed or reopened.
        /// </summary>
        public void AddAndPrepare(PrepQuery prepQuery)
        {
            try
            {
                this.CheckAction(CultureStrings.ErrPrepQuery);
                if (this.preparedCmdList.ContainsKey(prepQuery))
                {
                    return;
                }

                MySqlCommand prepCmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                // Example: with a prefix character p, the text "where ID=pID" becomes "where
                // ID=@ID".
                prepCmd.CommandText = prepQuery.QueryText.Replace(QueryParam.ParamsPref,'@');
                MySqlBaseHelper.FillParameterCollection(prepCmd.Parameters, prepQuery, this.dbConnParam);
                // Queries without parameters are stored without being prepared.
                if (prepCmd.Parameters.Count > 0)
                {
                    prepCmd.Prepare();
                }

                // Cached commands receive the transaction through SetCmdTransacion whenever a
                // transaction starts or ends.
                this.preparedCmdList[prepQuery] = prepCmd;
            }
            catch (MySqlException exDb)
            {
                string exMsg = MySqlBaseHelper.FormatError(exDb);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
        }

        #endregion

        #region IMPDbCommandExecuter Members

        /// <summary>
        /// The code page setting is accepted and ignored by this provider.
        /// </summary>
        public void SetQueryCodePage(DBConst.CodePages codePage)
        {
        }

        /// <summary>
        /// Returns the first column of the first row from the query result
        /// </summary>
        /// <param name="query">A string with the query text</param>
        /// <returns>The first column of the first row from the query result</returns>
        public object GetScalar( string query )
        {
            // Runs the text on a new command within the checks; when the query returns no rows,
            // ExecuteScalar yields null.
            this.CheckAction(CultureStrings.ErrSQLExecute + query);

            try
            {
                System.Data.Common.DbCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query;
                return cmd.ExecuteScalar();
            }
            catch (MySqlException exDb)
            {
                string exMsg = MySqlBaseHelper.FormatError(exDb, query);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Returns the first column of the first row from the query result
        /// </summary>
        /// <param name="prepQuery">A prepared query which will be executed</param>
        /// <returns>The first column of the first row from the query result</returns>
        public object GetScalar( PrepQuery prepQuery )
        {
            // Runs the cached prepared command after refreshing its parameter values.
            MySqlCommand cmd = null;

            this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

            try
            {
                if (!this.preparedCmdList.ContainsKey(prepQuery))
                {this.AddAndPrepare(prepQuery);}
                cmd = (MySqlCommand)this.preparedCmdList[prepQuery];
                MySqlBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

                return cmd.ExecuteScalar();
            }
            catch (MySqlException exDb)
            {
                string cmdTextBackup = MySqlBaseHelper.GetQueryForLog(cmd);
                string exMsg = MySqlBaseHelper.FormatError(exDb, cmdTextBackup);

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }

        /// <summary>
        /// Runs raw SQL with FillSchema before Fill, so the result table keeps the source key and
        /// constraints.
        /// </summary>
        DataTable IMPDbCommandExecuter.GetDir( string query )
        {
            this.CheckAction(CultureStrings.ErrSQLExecute + query);

            try
            {
                DataTable tableDir = new DataTable();
                MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                da.FillSchema(tableDir, SchemaType.Source);
                da.Fill(tableDir);

                return tableDir;
            }
            catch (MySqlException exDb)
            {
                string msg = MySqlBaseHelper.FormatError(exDb, query);

                Log.Write(exDb, this);

                throw new MPDbException(msg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw;
            }
        }

        /// <summary>
        /// Same behaviour as the IMPDataBase implementation.
        /// </summary>
        DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, bool needSchema)
        {
            return ((IMPDataBase)this).GetDir(prepQuery, needSchema);
        }

        /// <summary>
        /// Same behaviour as the IMPDataBase implementation, which reads through the read stream.
        /// </summary>
        DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
        {
            return ((IMPDataBase)this).GetDir( prepQuery, topCount );
        }

        /// <summary>
        /// Executes a query and returns the number of affected rows
        /// </summary>
        /// <param name="query">A query string</param>
        /// <returns>Number of affected rows</returns>
        public int ExecuteNonQuery(string query)
        {
            // Runs the text on a new command and returns the number of affected rows.
            this.CheckAction(CultureStrings.ErrSQLExecute + query);

            try
            {
                System.Data.Common.DbCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = query;
                return cmd.ExecuteNonQuery();
            }
            catch (MySqlException exDb)
            {
                string exMsg = MySqlBaseHelper.FormatError(exDb, query);

                Log.Write(exDb, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }


        /// <summary>
        /// Executes a query and returns the number of affected rows
        /// </summary>
        /// <param name="prepQuery">A prepared query which will be executed</param>
        /// <returns>Number of affected rows</returns>
        public int ExecuteNonQuery(PrepQuery prepQuery)
        {
            // Runs the cached prepared command after refreshing its parameter values, and returns
            // the number of affected rows.
            MySqlCommand cmd = null;

            this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

            try
            {
                if (!this.preparedCmdList.ContainsKey(prepQuery))
                {this.AddAndPrepare(prepQuery);}
                cmd = (MySqlCommand)this.preparedCmdList[prepQuery];
                MySqlBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

                return cmd.ExecuteNonQuery();
            }
            catch (MySqlException exDb)
            {
                string cmdTextBackup = MySqlBaseHelper.GetQueryForLog(cmd);
                string exMsg = MySqlBaseHelper.FormatError(exDb, cmdTextBackup);

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg, exDb);
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);

                throw;
            }
        }
        #endregion IMPDbCommandExecuter Members

        #region IMPDataBase Members

        /// <summary>
        /// The schema returned by the stream is discarded.
        /// </summary>
        public IMPDataBaseReadStream GetReadStream( string query )
        {
            DataTable tableSchema = null;
            return this.GetReadStream( query, out tableSchema );
        }

        public IMPDataBaseReadStream GetReadStream( string query, out DataTable tableSchema )
        {
            this.CheckAction(CultureStrings.ErrOpenRS);

            // The stream is opened on the query text; this object itself is returned as the
            // stream, so reading goes through ReadRecords and ends with FinishReading.
            tableSchema = this.baseRS.Open(query, this.dbConnParam);

            return this;
        }

        public IMPDataBaseReadStream GetReadStream( PrepQuery prepQuery )
        {
            DataTable tableSchema = null;
            return this.GetReadStream(prepQuery, out tableSchema);
        }

        public IMPDataBaseReadStream GetReadStream( PrepQuery prepQuery, out DataTable tableSchema )
        {
            // Goes through the prepared-command cache, and this object itself is returned as the
            // stream.
            tableSchema = this.OpenReadStream( prepQuery );
            return this;
        }
        
        #endregion

        /// <summary>
        /// Creates a new database
        /// </summary>
        /// <param name="param">Database connection params</param>
        public void CreateDatabase(Hashtable param)
        {
            // Creating a database is not supported here; every call logs the error and throws.
            string exMsg = CultureStrings.ErrCreateDatabaseNotSupported;

            Log.Write(exMsg, Log.MessageType.Error, this);

            throw new MPDbException(exMsg);
        }
        
        #region IMPDataBaseService.DeleteDatabase Members

        /// <summary>
        /// Deletes an existing database
        /// </summary>
        /// <param name="param">Database connection params</param>
        public void DeleteDatabase(Hashtable param)
        {
            // Deleting a database is not supported here; every call logs the error and throws.
            string exMsg = CultureStrings.ErrDeleteDatabaseNotSupported;

            Log.Write(exMsg, Log.MessageType.Error, this);

            throw new MPDbException(exMsg);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finishes any stream operations.
        /// </summary>
        private void CloseStreams()
        {
            //finalize read stream
            if (this.IsReadStreamOpened())
            {
                this.FinishReading();
            }

            //finalize write stream
            if (this.IsWriteStreamOpened())
            {
                this.FinishWriting();
            }
        }

        /// <summary>
        /// Gets value, that indicates whether the database is in stream IO mode - it means read or
        /// write stream opened. 
        /// </summary>
        private bool StreamIOMode
        {
            get
            {
                return (
                    this.IsReadStreamOpened()
                    ||
                    this.IsWriteStreamOpened()
                    );
            }
        }

        /// <summary>
        /// Builds connection string for ADO.NET connection.
        /// </summary>
        /// <returns>Connection string.</returns>
        private string BuildConnectionString(Hashtable conParam, bool usePool)
        {
            // An empty parameter table is rejected. Example of the composed form: server S,
            // database D, login L and password P give "Server=S; Database=D; UID=L; Pwd=P;".
            if (conParam.Count == 0)
            {
                string exMsg = CultureStrings.ErrConnectionParam;
                Log.Write(exMsg, Log.MessageType.Error, this);
                throw new MPDbException(exMsg);
            }

            //If there is full connection string - return is as is
            if (conParam.ContainsKey(DBConst.fullConnection))
            {
                // The value must be a string. An empty or all-blank full connection string is
                // ignored, and the string is composed from the parts instead.
                string fullConnection = (string)conParam[DBConst.fullConnection];
                fullConnection = fullConnection.Trim();
                if (fullConnection.Length > 0)
                {
                    return fullConnection;
                }
            }
            //else - constructing of connection string

            this.CheckConnParam(conParam);

            //building full connection string
            return string.Format( 
                "Server={0}; Database={1}; UID={2}; Pwd={3};",
                conParam[DBConst.srvLocation],
                conParam[DBConst.dbName],
                conParam[DBConst.login],
                conParam[DBConst.psw]);
        }

        /// <summary>
        /// Checks if the connection parameters specified are enough to create connection.
        /// </summary>
        /// <param name="conParam">Connection parameters hashtable.</param>
        private void CheckConnParam(Hashtable conParam)
        {
            // Collects every missing key into one message, each followed by ';', instead of
            // stopping at the first. Only the presence of a key is checked, not its value.
            string omitedParams = "";

            if (!conParam.ContainsKey(DBConst.srvLocation))
            {
                omitedParams = omitedParams + DBConst.srvLocation + ";";
            }

            if (!conParam.ContainsKey(DBConst.dbName))
            {
                omitedParams = omitedParams + DBConst.dbName + ";";
            }

            if (!conParam.ContainsKey(DBConst.login))
            {
                omitedParams = omitedParams + DBConst.login + ";";
            }

            if (!conParam.ContainsKey(DBConst.psw))
            {
                omitedParams = omitedParams + DBConst.psw + ";";
            }

            if (omitedParams.Length > 0)
            { 
                string exMsg = CultureStrings.ErrConnectionParamMissed + omitedParams;
                
                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
        }

        /// <summary>
        /// Checks if DB has connection with it and is not in stream IO process.
        /// </summary>
        /// <param name="errMsg">Message for error exception in case of problem occured.</param>
        private void CheckAction(string errMsg)
        {
            // Three checks run in order: the connection is open, no read stream is open, no write
            // stream is open. errMsg is put in front of the specific reason.
            if (!this.IsOpened())
            {
                string exMsg = errMsg + CultureStrings.DBNotOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.IsReadStreamOpened())
            {
                string exMsg = errMsg + CultureStrings.RSAlreadyOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
            if (this.IsWriteStreamOpened())
            {
                string exMsg = errMsg + CultureStrings.WSAlreadyOpen;

                Log.Write(exMsg, Log.MessageType.Error, this);

                throw new MPDbException(exMsg);
            }
        }

        /// <summary>
        /// Checks if DB has connection with it and is not in stream IO process.
        /// </summary>
        /// <param name="errMsg">
        /// Message for error exception in case of problem occured.
        /// </param>
        /// <param name="dirName">The name of directory to check.</param>
        private void CheckDirAction(string errMsg, string dirName)
        {
            // Only the general checks apply; the directory name itself is not examined.
            this.CheckAction(errMsg);
        }

        /// <summary>
        /// Assigns the transaction, or null, to the system log insert, to every cached prepared
        /// command, and to each cached write-stream command set. The insert command of a set is
        /// always updated, while its select and update commands are updated only when present.
        /// </summary>
        private void SetCmdTransacion(MySqlTransaction trans)
        {
            if (this.cmdSysLog != null)
            {
                this.cmdSysLog.Transaction = trans;
            }

            foreach (DictionaryEntry de in this.preparedCmdList)
            {
                MySqlCommand cmd = (MySqlCommand)de.Value;
                cmd.Transaction = trans;
            }

            foreach (DictionaryEntry de in this.writeStreamCmdList)
            {
                WriteStreamData wsData = (WriteStreamData)de.Value;
                if (wsData.SelectCmd != null)
                    wsData.SelectCmd.Transaction = trans;
                wsData.InsertCmd.Transaction = trans;
                if (wsData.UpdateCmd != null)
                    wsData.UpdateCmd.Transaction = trans;
            }
        }

        /// <summary>
        /// Reads the system log schema to learn the lengths of the event data and event time
        /// columns, then builds and prepares an insert with six typed parameters sized from that
        /// schema. The stored event data limit is updated here, so SaveToSysLog truncates to the
        /// real column length.
        /// </summary>
        private MySqlCommand CreateSysLogCmd()
        {
            MySqlCommand cmd = null;
            try
            {
                cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
                cmd.CommandText = "select * from " + SyncConst.SysLog.TableName;
                MySqlDataAdapter da = new MySqlDataAdapter(cmd);
                DataTable tableSchema = new DataTable(SyncConst.SysLog.TableName);
                da.FillSchema(tableSchema, SchemaType.Source);

                // Replaces the 2048 default with the column's schema length.
                this.sysLogDataMaxLen = tableSchema.Columns[SyncConst.SysLog.EventData].MaxLength;
                int eventTimeMaxLen = tableSchema.Columns[SyncConst.SysLog.EventTime].MaxLength;

                // The sequence column receives null, and the delete flag and update number receive
                // a literal 0; only the six event values are parameters.
                cmd.CommandText = string.Format(
                    "insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8},{9}) values(null, @{2},@{3},@{4},@{5},@{6},@{7},0,0)",
                    SyncConst.SysLog.TableName,
                    SyncConst.SysLog.Seq,
                    SyncConst.SysLog.SystemID,
                    SyncConst.SysLog.SAreaID,
                    SyncConst.SysLog.CashierID,
                    SyncConst.SysLog.EventTime,
                    SyncConst.SysLog.EventCode,
                    SyncConst.SysLog.EventData,
                    SyncConst.DelFlagField,
                    SyncConst.UpdateNumField);

                MySqlParameterCollection cmdParam = cmd.Parameters;
                //Do not use AddWithValue! According to the MySQL help, it is a bad idea!
                cmdParam.Add("@" + SyncConst.SysLog.SystemID, MySqlDbType.Int32);
                cmdParam.Add("@" + SyncConst.SysLog.SAreaID, MySqlDbType.Int32);
                cmdParam.Add("@" + SyncConst.SysLog.CashierID, MySqlDbType.Int32);
                cmdParam.Add("@" + SyncConst.SysLog.EventTime, MySqlDbType.VarChar, eventTimeMaxLen);
                cmdParam.Add("@" + SyncConst.SysLog.EventCode, MySqlDbType.Int32);
                cmdParam.Add("@" + SyncConst.SysLog.EventData, MySqlDbType.VarChar, this.sysLogDataMaxLen);
                // Prepared once and reused by every SaveToSysLog call until the commands are
                // cleared.
                cmd.Prepare();
            }
            catch (MySqlException exDb)
            {
                throw new MPDbException(MySqlBaseHelper.FormatError(exDb), exDb);
            }
            return cmd;
        }

        /// <summary>
        /// Sets <code>null</code> value to all prepared sys commands.
        /// </summary>
        private void ClearSysCommands()
        {
            // Drops the system log insert; SaveToSysLog cannot use it until Open prepares it
            // again.
            this.cmdSysLog = null;
        }

        /// <summary>
        /// Sets <code>null</code> value to all prepared commands.
        /// </summary>
        private void ClearCommands()
        {
            // Empties both caches as well, because their commands belong to the connection being
            // replaced or closed.
            this.ClearSysCommands();
            this.preparedCmdList.Clear();
            this.writeStreamCmdList.Clear();
        }

        /// <summary>
        /// Sets timeout value for all prepared commands.
        /// </summary>
        /// <param name="timeout"></param>
        private void SetCommandsTimeout(int timeout)
        {
            //Important! - no way to set timeout to prepared queries

            if (this.cmdSysLog != null)
            {
                // Only the system log insert receives the new value here.
                this.cmdSysLog.CommandTimeout = timeout;
            }
        }

        /// <summary>
        /// Tries to close connection without any exceptions.
        /// <para>Repairs ConnectionState object state if it was opened.</para>
        /// </summary>
        private void ConnectionSafeClose()
        {
            // Errors from Close are swallowed. They are logged as warnings unless they are an
            // InvalidOperationException or carry the cancellation message, and then one more close
            // is attempted.
            try
            {
                if (this.dbConnParam.dbConn != null)
                {
                    this.dbConnParam.dbConn.Close();
                }
            }
            catch (Exception ex)
            {
                //We can't throw an exception - this is a safe close for resources releasing
                //So we just leave it as it is in logs
                //Exclusion - an execution of SqlConnection.Close to the while being executed db command
                //when for some reason there was no exception has been fired during connection opening.
                if (!(ex is System.InvalidOperationException)
                    && ex.Message != "Operation cancelled by user.")
                {
                    Log.Write(ex, Log.MessageType.Warning, this);
                }

                //Try it once more; a second failure is only logged
                this.ConnectionSafeClose2();
            }
        }
        
        /// <summary>
        /// The second close attempt; its failure is handled the same way and is not retried again.
        /// </summary>
        private void ConnectionSafeClose2()
        {
            try
            {
                if (this.dbConnParam.dbConn != null)
                {
                    this.dbConnParam.dbConn.Close();
                }
            }
            catch (Exception ex)
            {
                //We can't throw an exception - this is a safe close for resources releasing
                //So we just leave it as it is in logs
                //Exclusion - an execution of SqlConnection.Close to the while being executed db command
                //when for some reason there was no exception has been fired during connection opening.
                if (!(ex is System.InvalidOperationException)
                    && ex.Message != "Operation cancelled by user.")
                {
                    Log.Write(ex, Log.MessageType.Warning, this);
                }
            }
        }

        #endregion Private Methods
    }
}
