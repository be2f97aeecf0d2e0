/*
 * Wraps one Firebird connection and serves it through the provider interfaces: opening and
 * closing, transactions, table reads, updates and deletes, row streams, primary key reservation
 * and log inserts. Open connects twice. A short-lived connection reads the database character set,
 * and the real connection then sets it explicitly. All connection and transaction state sits in
 * dbConnParam, which every helper, stream and temporary command receives. BeginTransaction and
 * EndTransaction push the current transaction onto the cached prepared commands and the system-log
 * command, because those commands outlive single transactions. Most operations first pass
 * CheckAction, so they need an open connection and no open read or write stream. Close resets
 * everything so the instance can be opened again.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Security.Cryptography ;
using FirebirdSql.Data.FirebirdClient;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	/// <summary>
	/// Accessing Firebird Server
	/// </summary>
	public class FireBirdDB : RDMSCommon, IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader,
		IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter, IMPDataBaseService
	{
		#region Private fields
		/// <summary>
		/// Connection, current transaction and the in-transaction flag. InTransaction reports the
		/// flag, and this value is what helpers, streams and new commands are given.
		/// </summary>
		private ConnectionParam	dbConnParam;
		/// <summary>
		/// Read stream that ReadRecords and the OpenReadStream/GetReadStream methods delegate to.
		/// Close replaces it with a fresh instance.
		/// </summary>
		private DataBaseReadStream baseRS;
		/// <summary>
		/// Write stream used by OpenWriteStream, WriteRecords and UpdateDir. Close replaces it with
		/// a fresh instance.
		/// </summary>
		private DataBaseWriteStream baseWS;
		/// <summary>
		/// Cache of FbCommand objects keyed by the PrepQuery object. AddAndPrepare fills it,
		/// SetCmdTransacion rebinds every entry on transaction changes, and ClearCommands empties
		/// it on Open and Close.
		/// </summary>
		private Hashtable preparedCmdList = new Hashtable();
		/// <summary>
		/// Prepared insert into the system-log table. It is built during Open only when useSysLog
		/// is set, and it stays null otherwise.
		/// </summary>
		private FbCommand cmdSysLog;
		/// <summary>
		/// Copy of the connection parameters from the last successful Open. It is null before Open
		/// and after Close.
		/// </summary>
		private Hashtable dbParam;
		#endregion //Private fields
		
		#region Public methods

		#region IMPDataProvider members
		/// <summary>
		/// Creates new FireBirdDB Data Provider instance
		/// </summary>
		public FireBirdDB()
		{
			// A new instance starts closed, with no transaction and with idle read and write
			// streams.
			this.dbConnParam.inTransaction = false;
			this.dbConnParam.dbConn = null;
			this.dbConnParam.dbTrans = null;
			this.baseRS = new DataBaseReadStream();
			this.baseWS = new DataBaseWriteStream();
		}

		/// <summary>
		/// Defaults: connection pooling on and a system-log table required.
		/// </summary>
		public void Open(Hashtable conParam)
		{
			this.Open(conParam, true, true);
		}

		public void Open(Hashtable conParam, bool usePool)
		{
			this.Open(conParam, usePool, true);
		}

		/// <summary>
		/// Opening fails if already open. On any failure the half-open connection is closed and
		/// dropped, so IsOpened is false afterwards.
		/// </summary>
		public void Open(Hashtable conParam, bool usePool, bool useSysLog)
		{
			if (this.IsOpened())
			{
				string errMsg = CultureStrings.ErrAlreadyConnected;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			try
			{
				this.useSysLog = useSysLog;
				// First pass builds a connection string without a charset, and LoadCharsetName
				// uses it to read the database's default character set. If the parameters hold a
				// non-blank full connection string, both passes return that same string unchanged
				// and the charset is not applied.
				string charsetName = this.LoadCharsetName(this.BuildConnectionString(conParam, usePool));

				string connString = this.BuildConnectionString(conParam, usePool, charsetName);

				this.dbConnParam.inTransaction = false;
				this.dbConnParam.dbConn = new FbConnection(connString);
				this.dbConnParam.dbConn.Open();
				// Cached commands from an earlier connection are detached and dropped before any
				// new ones are made.
				this.ClearCommands();
				// HasDir queries through the new connection, so this check only works after Open.
				// A missing table throws inside the try, so the general catch below closes the
				// connection again.
				if (useSysLog && !this.HasDir(SyncConst.SysLog.TableName))
				{
					string errMsg = CultureStrings.ErrSyslogAbsent;
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}
				if (useSysLog)
				{
					// The system-log insert is prepared once here and reused by every SaveToSysLog
					// call.
					this.cmdSysLog = this.CreateSysLogCmd();
				}
				// Stored last, so DBParam only reflects a connection that fully succeeded.
				this.dbParam = RDMSCommon.CopyParam(conParam);
			}
			catch (FbException exc)
			{
				// Driver errors are rethrown as MPDbException with a formatted message. Any other
				// exception is logged and rethrown unchanged after the same cleanup.
				this.ClearSysCommands();
				if (this.IsOpened())
				{
					dbConnParam.dbConn.Close();
				}
				this.dbConnParam.dbConn = null;
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);				
			}
			catch (Exception err)
			{
				this.ClearSysCommands();
				if (this.IsOpened())
				{
					dbConnParam.dbConn.Close();
				}
				this.dbConnParam.dbConn = null;
				Log.Write(err, this);
				throw;
			}
		}

		/// <summary>
		/// Order matters: streams are closed first, then a pending transaction is rolled back
		/// (never committed), then the connection closes and cached commands are detached.
		/// </summary>
		public void Close()
		{
			try
			{
				if (IsOpened())
				{
					CloseStreams();
					if (InTransaction())
					{
						EndTransaction(false);
					}
					dbConnParam.dbConn.Close();
					ClearCommands();
				}
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				// Runs even when closing throws, so state is always reset and a later Open starts
				// clean.
				this.dbConnParam.dbConn = null;
				this.baseRS = new DataBaseReadStream();
				this.baseWS = new DataBaseWriteStream();
				this.dbParam = null;
			}
		}

		public Hashtable DBParam
		{
			get
			{
				return this.dbParam;
			}
		}

		/// <summary>
		/// The parameterless form uses ReadCommitted isolation.
		/// </summary>
		public void BeginTransaction()
		{
			this.BeginTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// Refuses when not open, when a transaction already exists, when a write stream is open,
		/// or when a read stream is open that does not mark records as read.
		/// </summary>
		public void BeginTransaction(IsolationLevel isolationLevel)
		{
			if (!this.IsOpened())
			{
				string errMsg = CultureStrings.ErrTransDBNotOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (InTransaction())
			{
				string errMsg = CultureStrings.ErrTransAlreadyOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsReadStreamOpened() && !this.baseRS.MarkRecordsAsRead)
			{
				string errMsg = CultureStrings.ErrTransRSOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsWriteStreamOpened())
			{
				string errMsg = CultureStrings.ErrTransWSOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			try
			{
				dbConnParam.dbTrans = dbConnParam.dbConn.BeginTransaction(isolationLevel);
				dbConnParam.inTransaction = true;
				// A marking read stream gets the updated connection parameters, so its
				// mark-as-read updates run inside the new transaction.
				if (baseRS.IsOpened() && baseRS.MarkRecordsAsRead)
				{
					baseRS.SetConnectionParam(dbConnParam);
				}
				// Cached prepared commands and the system-log command are reused across
				// transactions, so each is pointed at the new one here.
				this.SetCmdTransacion(dbConnParam.dbTrans);
			}
			catch (FbException exc)
			{
				// On failure the state is put back to "no transaction" before the error
				// propagates.
				dbConnParam.dbTrans = null;
				dbConnParam.inTransaction = false;
				this.SetCmdTransacion(null);
				string errMsg = FireBirdBaseHelper.FormatError(exc) ;
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				dbConnParam.dbTrans = null;
				dbConnParam.inTransaction = false;
				this.SetCmdTransacion(null);
				Log.Write(err, this);
				throw;
			}
		}

		/// <summary>
		/// No transaction with a rollback request is a no-op. No transaction with a commit request
		/// is an error. Otherwise the transaction is committed or rolled back.
		/// </summary>
		public void EndTransaction(bool commitTrans)
		{
			try
			{
				if (!InTransaction() && !commitTrans)
				{
					//No transaction and rollback required - no need magicing
					return;
				}
				if (!InTransaction() & commitTrans)
				{
					string errMsg = CultureStrings.ErrCommit;
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}
				
				if (commitTrans)
				{
					dbConnParam.dbTrans.Commit();
				}
				else
				{
					dbConnParam.dbTrans.Rollback();
				}
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				// Cleared in finally, so even a failed commit or rollback leaves the instance with
				// no transaction and with the cached commands unbound.
				dbConnParam.inTransaction = false;
				dbConnParam.dbTrans = null;
				this.SetCmdTransacion(null);
			}
		}

		public int UpdateDir(DataTable tableSource)
		{
			return this.UpdateDir(tableSource, null);
		}

		/// <summary>
		/// Writes the rows of tableSource through the write stream and returns the count
		/// WriteRecords reports. A transaction is opened here only when none is active, and only
		/// that one is committed or rolled back here.
		/// </summary>
		public int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			bool transStarted = false;
			int	modRecCount = 0;

			// Requires an open connection, no open stream, and an existing table named like
			// tableSource.
			this.CheckDirAction(CultureStrings.ErrDirUpdate + tableSource.TableName, 
				tableSource.TableName);

			try
			{
				if (!InTransaction())
				{
					this.BeginTransaction();
					transStarted = true;
				}
				// Clone copies only the column structure, so the stream is opened with the schema
				// and no rows.
				DataTable schemaTable = tableSource.Clone();
				OpenWriteStream(schemaTable);
				modRecCount = this.WriteRecords(tableSource, fieldsToIgnore);
				FinishWriting();
				if (transStarted)
				{
					EndTransaction(true);
				}
			}
			catch (FbException exc)
			{
				if (transStarted)
				{
					EndTransaction(false);
				}
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				// For non-driver errors the transaction this method opened is rolled back, and the
				// write stream is closed so the instance can be used again.
				if (transStarted)
				{
					EndTransaction(false);
				}
				if (IsWriteStreamOpened())
				{
					this.baseWS.Close();
				}
				Log.Write(err, this);
				throw;
			}
			return modRecCount;
		}

		/// <summary>
		/// Returns an empty table with the database's column definitions and key for dirName.
		/// FillSchema with SchemaType.Source reads metadata without loading rows.
		/// </summary>
		public DataTable GetDirSchema(string dirName)
		{
			FbCommand	cmdSchema = null;

			this.CheckDirAction(CultureStrings.ErrSchemaRetrieve + dirName, dirName);

			try
			{
				DataTable	scheme = new DataTable(dirName);
	
				cmdSchema = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				cmdSchema.CommandText = "select * from " + dirName;
				FbDataAdapter adSchema = new FbDataAdapter(cmdSchema);
				adSchema.FillSchema(scheme, SchemaType.Source);
				return scheme;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			finally
			{
				if (cmdSchema != null)
				{
					// Temporary commands are detached from the connection when done. The same
					// finally step closes every method that creates one.
					cmdSchema.Connection = null;
				}
			}
		}

		public DataTable GetDir(string dirName)
		{
			// Reads every row with no filter, no ordering and no marking.
			return this.GetDir(dirName, "", "", "", false);
		}

		public DataTable GetDir(string dirName, int topCount)
		{
			// Reads at most topCount rows with no filter or ordering.
			return this.GetDir(dirName, topCount, "", "");
		}
		
		/// <summary>
		/// Runs the prepared query through the read stream and returns a single batch of at most
		/// topCount rows. The stream is closed in finally, because any later CheckAction would fail
		/// while it stays open.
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

		public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
		{
			// Forwards to the topCount form above.
			return ((IMPDataBase)this).GetDir(prepQuery, topCount);
		}

		public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
		{
			FbCommand	cmdSelect = null;

			this.CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);
			
			try
			{
				// The helper builds the select from the table name, filter, order and row limit.
				string selectSQL = FireBirdBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, "", topCount);

				DataTable	res = new DataTable(dirName);
				cmdSelect = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				cmdSelect.CommandText = selectSQL;
				FbDataAdapter adSelect = new FbDataAdapter(cmdSelect);
				
				// Loading the schema before the rows gives the result typed columns and the key
				// even when no row matches.
				adSelect.FillSchema(res, SchemaType.Source);
				adSelect.Fill(res);
				
				return res;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (cmdSelect != null)
				{
					cmdSelect.Connection = null;
				}
			}			
		}


		/// <summary>
		/// When markRecordsAsRead is set and no transaction is open, the select and the marking run
		/// in a transaction opened here, so both succeed or fail together. A caller's open
		/// transaction is used as is and not committed here.
		/// </summary>
		public DataTable GetDir(string dirName, string condWhere, string condOrder, 
			string saleAreaID, bool markRecordsAsRead)
		{
			bool transStarted = false;
			FbCommand selCmd = null;

			this.CheckDirAction(CultureStrings.ErrDirRead + dirName, 
				dirName);

			try
			{
				string selectSQL = FireBirdBaseHelper.GetDirBuildQuery(dirName, 
					condWhere, condOrder, saleAreaID);

				if (!InTransaction() & markRecordsAsRead)
				{
					BeginTransaction();
					transStarted = true;
				}

				DataTable	res = new DataTable(dirName);

				selCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				selCmd.CommandText = selectSQL;

				FbDataAdapter adSelect = new FbDataAdapter(selCmd);
				adSelect.FillSchema(res, SchemaType.Source);
				adSelect.Fill(res);

				if (markRecordsAsRead)
				{
					// Marks the fetched rows through the same connection and transaction.
					FireBirdBaseHelper.MarkRecordsAsRead(res, this.dbConnParam);
				}

				if (transStarted)
				{
					EndTransaction(true);
				}

				return res;
			}
			catch (FbException exc)
			{
				if (transStarted)
				{
					EndTransaction(false);
				}
				string errMsg =  FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			catch (Exception err)
			{
				if (transStarted)
				{
					EndTransaction(false);
				}
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (selCmd != null)
				{
					selCmd.Connection = null;
				}
			}			
		}

		/// <summary>
		/// Gets records from database accroding to prepared query
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="needSchema">If true, table schema is retrieved</param>
		/// <returns>DataTable that  satisfies conditions</returns>
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			FbCommand cmdPrepared = null;

			// Only requires an open connection with no stream. No table-existence check is made
			// for prepared queries.
			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

			try
			{
				// Each PrepQuery is prepared on first use, and only its parameter values are
				// refilled on later calls.
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery);
				}
				cmdPrepared = (FbCommand)this.preparedCmdList[prepQuery];

				FireBirdBaseHelper.FillParamsValue(cmdPrepared.Parameters, prepQuery);

				DataTable	res = new DataTable();
				if (needSchema)
				{
					// Schema comes from a separate command with the same text and freshly built
					// parameters, and only the rows come from the cached prepared command.
					FbCommand cmdSchema = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
					cmdSchema.CommandText = cmdPrepared.CommandText;
					FireBirdBaseHelper.FillParameterCollection(cmdSchema.Parameters, prepQuery, this.dbConnParam);

					FbDataAdapter adSchema = new FbDataAdapter(cmdSchema);
					adSchema.FillSchema(res, SchemaType.Source);
				}

				FbDataAdapter adSelect = new FbDataAdapter(cmdPrepared);
				adSelect.Fill(res);
				return res;
			}
			catch (FbException exc)
			{
				// The logged message carries the query text as GetQueryForLog renders it from the
				// prepared command.
				string query = FireBirdBaseHelper.GetQueryForLog(cmdPrepared);
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
		}


		/// <summary>
		/// Builds "update T SET k1=v1,k2=v2 where cond" and returns the number of rows changed.
		/// Keys and values must be strings, values pass through NormalizeValue and are placed
		/// inline, and cond must not be null.
		/// </summary>
		public int ModifyDir(string dirName, Hashtable dirFields, string cond)
		{
			FbCommand updCmd = null;

			this.CheckDirAction(CultureStrings.ErrDirUpdate + dirName, dirName);
			
			try
			{
				cond = cond.Trim();
				StringBuilder	sqlQuery = new StringBuilder("update " + dirName + " SET ");
				// An empty field set throws at once; it is not logged and no command is created.
				if (dirFields.Count == 0)
				{
					throw new MPDbException(string.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName));
				}
				short counter = 1;
				foreach (DictionaryEntry de in dirFields)
				{
					string key = (string)de.Key;
					string value = (string)de.Value;
					key.Trim();
					if (key.Length == 0)
					{
						string errMsg = string.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);
						Log.Write(errMsg, Log.MessageType.Error, this);
						throw new MPDbException(errMsg);
					}
					value = NormalizeValue(value);
					sqlQuery.Append(key + "=" + value);
					// Comma placement: with two entries the counter is 1 after the first (1 < 2,
					// comma added) and 2 after the second (no comma), giving "A=x,B=y".
					if (counter < dirFields.Count)
					{
						sqlQuery.Append(",");
					}
					counter++;
				}

				// A blank condition produces no where clause, so every row of the table is
				// updated.
				if (cond.Length > 0)
				{
					sqlQuery.Append(" where " + cond);
				}
				updCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				updCmd.CommandText = sqlQuery.ToString();
				return updCmd.ExecuteNonQuery();
			}
			catch (FbException exc)
			{
				string query = "";
				if (updCmd != null)
				{
					query = "SQL Query=\"" + updCmd.CommandText + "\"";
				}
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				if (updCmd != null)
				{
					updCmd.Connection = null;
				}
			}			
		}

		/// <summary>
		/// Tells whether a relation of that name exists in the system table rdb$relations. It skips
		/// CheckAction, so it also works while a stream is open, but it needs an open connection.
		/// </summary>
		public Boolean HasDir(string dirName)
		{
			FbCommand checkCmd = null;
			try
			{
				// Firebird stores unquoted identifiers in upper case in rdb$relations, so the name
				// is upper-cased before comparison; "goods" then matches GOODS.
				dirName = dirName.ToUpper();
				checkCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				checkCmd.CommandText = "select count(*) from rdb$relations where rdb$relation_name=@RELATION_NAME";
				checkCmd.CommandText = checkCmd.CommandText.ToUpper();
				checkCmd.Parameters.AddWithValue("@RELATION_NAME", dirName);
				int count = Convert.ToInt32(checkCmd.ExecuteScalar());
				if (count == 0)
				{
					return false;
				}
				return true;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			finally
			{
				if (checkCmd != null)
				{
					checkCmd.Connection = null;
				}
			}			
		}

		/// <summary>
		/// deleteAll true empties the table. False removes only rows whose DELFLAG is 1. Returns
		/// the number of rows deleted.
		/// </summary>
		public int ClearDir(string dirName, bool deleteAll)
		{
			FbCommand delCmd = null;

			this.CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

			try
			{
				int deleted = 0;

				delCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				if (deleteAll)
				{
					delCmd.CommandText = "delete from " + dirName;
					deleted = delCmd.ExecuteNonQuery();
				}
				else
				{
					delCmd.CommandText = "delete from " + dirName + " where DELFLAG=1";
					deleted = delCmd.ExecuteNonQuery();
				}
				return deleted;
			}
			catch (FbException exc)
			{
				string query = "";
				if (delCmd != null)
				{
					query = "SQL Query=\"" + delCmd.CommandText + "\"";
				}
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				if (delCmd != null)
				{
					delCmd.Connection = null;
				}
			}
		}

		/// <summary>
		/// A null condition throws. An empty or all-blank condition deletes every row. Otherwise it
		/// is appended verbatim after "where".
		/// </summary>
		public int ClearDir(string dirName, string condWhere)
		{
			FbCommand delCmd = null;
			this.CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

			try
			{
				int deleted = 0;

				delCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				if (condWhere.Trim().Length == 0)
				{
					delCmd.CommandText = "delete from " + dirName;
					deleted = delCmd.ExecuteNonQuery();
				}
				else
				{
					delCmd.CommandText = "delete from " + dirName + " where " + condWhere;
					deleted = delCmd.ExecuteNonQuery();
				}
				return deleted;
			}
			catch (FbException exc)
			{
				string query = "";
				if (delCmd != null)
				{
					query = "SQL Query=\"" + delCmd.CommandText + "\"";
				}
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc); 
			}
			finally
			{
				if (delCmd != null)
				{
					delCmd.Connection = null;
				}
			}			
		}

		/// <summary>
		/// Deletes database rows whose primary key equals that of rows in dirToDel. It uses one
		/// prepared, parameterised delete run once per row and returns the total rows affected.
		/// </summary>
		public int ClearDir(DataTable dirToDel, bool delMarked)
		{
			FbCommand deletionCmd = null;
			this.CheckDirAction(CultureStrings.ErrRecordsDel + dirToDel.TableName, 
				dirToDel.TableName);
			bool transStarted = false;
			int deleted = 0;

			try
			{
				// An empty source returns 0 after the table check, without reading the schema or
				// starting a transaction.
				if (dirToDel.Rows.Count == 0)
				{
					return 0;
				}

				// Maximize efficiency - create trans outside the cycle, re-prepare command when we have 
				// next chunk of data

				string sqlGetSchema = "select * from " + dirToDel.TableName;
				
				deletionCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				deletionCmd.CommandText = sqlGetSchema;
				DataTable schema = new DataTable(dirToDel.TableName);
				
				FbDataAdapter adSelect = new FbDataAdapter(deletionCmd);

				// The key columns come from the database schema, not from dirToDel, so a table
				// without a primary key is rejected.
				adSelect.FillSchema(schema, SchemaType.Source);

				adSelect = null;

				if (schema.PrimaryKey.Length == 0)
				{
					string errMsg = CultureStrings.ErrRecordsDel + dirToDel.TableName
						+ CultureStrings.ErrPKAbsent;
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}

				
				// Compares the database schema with the columns of dirToDel before any delete is
				// built.
				FireBirdBaseHelper.CheckSchema(schema, dirToDel);

				//Define actual params for prepared query
				BaseColTypeInfo[] colsParamInfo = 
					FireBirdBaseHelper.FillColumnsType(dirToDel.TableName, dbConnParam);


				deletionCmd.Parameters.Clear();
				FbParameterCollection deletionParams = deletionCmd.Parameters;
				DataColumn[] DIRColumns = schema.PrimaryKey;

				StringBuilder updQuery = new StringBuilder ("delete from  "
					+ schema.TableName + " where ");

				// Builds "K1=@K1 and K2=@K2" over the key columns. Each parameter's type,
				// precision and scale come from the column info at that column's ordinal.
				for(int i = 0; i < DIRColumns.Length; i++)
				{
					if (i > 0 )
					{
						updQuery.Append(" and ");
					}
					updQuery.Append(DIRColumns[i].ColumnName);
					updQuery.Append("=@" );
					updQuery.Append(DIRColumns[i].ColumnName);
					
					StringBuilder parName = new StringBuilder("@");
					parName.Append(DIRColumns[i].ColumnName);

					BaseColTypeInfo paramInfo = colsParamInfo[DIRColumns[i].Ordinal];
					int size = DIRColumns[i].MaxLength;
					// Non-string columns report MaxLength -1, which is turned into size 0 for the
					// parameter.
					if (size < 0)
					{
						size = 0;
					}

					FbParameter fp = 
						new FbParameter(parName.ToString(), paramInfo.DataType, size);
					if (paramInfo.hasPrecision)
					{
						fp.Precision = paramInfo.Precision;
						fp.Scale = paramInfo.Scale;
					}
					deletionParams.Add(fp);
				}

				deletionCmd.CommandText = updQuery.ToString();
				deletionCmd.Prepare();

				// The delete command is not in the prepared cache, so SetCmdTransacion does not
				// reach it, and the transaction opened here is assigned to it directly.
				if (!InTransaction())
				{
					BeginTransaction();
					deletionCmd.Transaction = this.dbConnParam.dbTrans;
					transStarted = true;
				}

				foreach (DataRow schemaRow in dirToDel.Rows)
				{
					// With delMarked only rows in Deleted state are sent. Otherwise every row is
					// sent, deleted or not.
					if (delMarked && schemaRow.RowState != DataRowState.Deleted)
					{
						continue;
					}
					for(int i = 0; i < DIRColumns.Length; i++)
					{
						// A deleted DataRow has no current values, so its key is read from the
						// Original version. For example, a row with ID 7 removed locally still
						// sends @ID = 7.
						if (schemaRow.RowState == DataRowState.Deleted)
						{
							deletionCmd.Parameters["@" + DIRColumns[i].ColumnName].Value = 
								schemaRow[DIRColumns[i].ColumnName, DataRowVersion.Original];
						}
						else
						{
							deletionCmd.Parameters["@" + DIRColumns[i].ColumnName].Value = 
								schemaRow[DIRColumns[i].ColumnName];
						}
					}
					deleted += deletionCmd.ExecuteNonQuery();
				}

				if (transStarted)
				{
					EndTransaction(true);
				}
				return deleted;
			}
			catch (FbException exc)
			{
				if (transStarted)
				{
					EndTransaction(false);
				}
				string errMsg = "";
				if (deletionCmd != null)
				{
					string query = FireBirdBaseHelper.GetQueryForLog(deletionCmd);
					errMsg = FireBirdBaseHelper.FormatError(exc, query);
				}
				else
				{
					errMsg = FireBirdBaseHelper.FormatError(exc);
				}				
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				if (transStarted)
				{
					EndTransaction(false);
				}
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (deletionCmd != null)
				{
					deletionCmd.Connection = null;
				}
			}			
		}
		
		/// <summary>
		/// Reflects the flag kept in dbConnParam, which BeginTransaction sets and EndTransaction
		/// clears.
		/// </summary>
		public bool InTransaction()
		{
			return dbConnParam.inTransaction;
		}

		public bool SupportsStreamIO()
		{
			return true;
		}

		public bool IsOpened()
		{
			// Open means a connection object exists and reports ConnectionState.Open.
			return (this.dbConnParam.dbConn != null && ( this.dbConnParam.dbConn.State == ConnectionState.Open ));
		}

		/// <summary>
		/// Server version string from the open connection. It throws when not open.
		/// </summary>
		public string GetRDMSVersion()
		{
			try
			{
				if (!IsOpened())
				{
					string errMsg = CultureStrings.ErrDBVersion;
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}
				return this.dbConnParam.dbConn.ServerVersion;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
		}

		public string GetRDMSName()
		{
			return "Firebird";
		}

		/// <summary>
		/// Accepted and ignored; GetTimeout reports -1 to match.
		/// </summary>
		public void SetTimeout(int timeout)
		{
			//Not supported by Firebird in the way we need
		}

		public int GetTimeout()
		{
			return -1;
		}

		public DBType GetEngineType()
		{
			return DBType.Firebird;
		}

		/// <summary>
		/// Inserts one event through the system-log command prepared in Open. It does not go
		/// through CheckAction, so it also works while a stream is open or inside a transaction.
		/// </summary>
		public void SaveToSysLog(int systemID, int sAreaID, int cashierID,
			int eventCode, string eventData)
		{
			FbCommand sysLogCmd = null;

			try
			{
				if (!IsOpened())
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}
				this.CheckSysLog();
				FbParameterCollection sysLogParams = this.cmdSysLog.Parameters;

				// The size is the column length that CreateSysLogCmd read from the table. With a
				// size of 255, a 300-character event keeps its first 255 characters, and a null
				// eventData throws here.
				int maxDataLen = sysLogParams["@" + SyncConst.SysLog.EventData].Size;
				if (eventData.Length > maxDataLen)
				{
					eventData = eventData.Substring(0, maxDataLen);
				}

				sysLogParams["@" + SyncConst.SysLog.SystemID].Value = systemID;
				sysLogParams["@" + SyncConst.SysLog.SAreaID].Value = sAreaID;
				sysLogParams["@" + SyncConst.SysLog.CashierID].Value = cashierID;
				sysLogParams["@" + SyncConst.SysLog.EventCode].Value = eventCode;
				sysLogParams["@" + SyncConst.SysLog.EventData].Value = eventData;
				// Event time is stored as text in the format DateTimeHelper.ToLogDate produces.
				sysLogParams["@" + SyncConst.SysLog.EventTime].Value = DateTimeHelper.ToLogDate(DateTime.Now);

				cmdSysLog.ExecuteScalar();
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				if (sysLogCmd != null)
				{
					sysLogCmd.Connection = null;
				}
			}
		}
		
		/// <summary>
		/// Inserts one event into the data-sync log. The insert is rebuilt on every call. Its
		/// sequence value comes from gen_id(generator, 1), which advances the generator by one and
		/// returns the new value.
		/// </summary>
		public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
		{
			FbCommand cmdInsert = null;
			try
			{
				if (!IsOpened())
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}

				// Created directly on the connection, so the current transaction is attached by
				// hand when one is active.
				cmdInsert = this.dbConnParam.dbConn.CreateCommand();
				if (this.dbConnParam.inTransaction)
				{
					cmdInsert.Transaction = this.dbConnParam.dbTrans;
				}
				cmdInsert.CommandText = "select * from " + SyncConst.DataSyncLog.TableName; 
					
				FbDataAdapter adSelect = new FbDataAdapter(cmdInsert);
				DataTable schema = new DataTable(SyncConst.DataSyncLog.TableName);
				adSelect.FillSchema(schema, SchemaType.Source);
				adSelect = null;

				string strDateLog = QuaneRen.Globals.DateTimeHelper.ToLogDate(DateTime.Now);
				
				// Truncates only when the column reports a positive length; -1 means no length is
				// known and the text is kept whole.
				int maxLen = schema.Columns[SyncConst.DataSyncLog.EventData].MaxLength;
				if (eventData != null && maxLen > 0 && eventData.Length > maxLen)
				{
					eventData = eventData.Substring(0, maxLen);
				}

				cmdInsert.CommandText = string.Format(
					"insert into {0} ({1},{2},{3},{4},{5}) values(gen_id({6},1),@SYNC_SYSTEMID,@SYNC_EVENTTIME,@SYNC_ACTION,@SYNC_EVENTDATA)",
					SyncConst.DataSyncLog.TableName, SyncConst.DataSyncLog.Seq, SyncConst.DataSyncLog.SystemID, 
					SyncConst.DataSyncLog.EventTime, SyncConst.DataSyncLog.SyncAction, 
					SyncConst.DataSyncLog.EventData, SyncConst.DataSyncLog.SeqGen);
				// The same command ran the schema select first, so any parameters are cleared
				// before the insert ones are added.
				cmdInsert.Parameters.Clear();
				cmdInsert.Parameters.AddWithValue("@SYNC_SYSTEMID", systemID);
				cmdInsert.Parameters.AddWithValue("@SYNC_EVENTTIME", strDateLog);
				cmdInsert.Parameters.AddWithValue("@SYNC_ACTION", eventCode);
				// A null eventData is stored as SQL NULL rather than rejected.
				cmdInsert.Parameters.AddWithValue("@SYNC_EVENTDATA", (object)eventData ?? DBNull.Value);
				
				cmdInsert.ExecuteScalar();
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				throw new MPDbException(errMsg, exc);
			}
			finally
			{
				if (cmdInsert != null)
				{
					cmdInsert.Connection = null;
				}
			}
		}

		
		#endregion // IMPDataProvider members

		public ISchemaProvider CreateSchemaProvider()
		{
			// The schema provider is given this instance.
			return new SchemaProvider(this);
		}

		#region IMPDBReadStream
		
		/// <summary>
		/// Opens the read stream over a table with filter, order and optional marking, and returns
		/// the schema table the stream reports.
		/// </summary>
		public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, 
			string saleAreaID, bool markRecordsAsRead)
		{
			this.CheckDirAction(CultureStrings.ErrOpenRSForDir + dirName, dirName);
			return this.baseRS.Open(dirName, condWhere, condOrder, saleAreaID, 
				markRecordsAsRead, this.dbConnParam);
		}

		/// <summary>
		/// Uses the cached prepared command with fresh parameter values and returns the schema
		/// table the stream reports.
		/// </summary>
		public DataTable OpenReadStream(PrepQuery prepQuery)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);

			if (!preparedCmdList.ContainsKey(prepQuery))
			{
				this.AddAndPrepare(prepQuery);
			}
			FbCommand cmdPrepared = (FbCommand)preparedCmdList[prepQuery];
			FireBirdBaseHelper.FillParamsValue(cmdPrepared.Parameters, prepQuery);
			return this.baseRS.Open(cmdPrepared, dbConnParam);
		}


		/// <summary>
		/// Same as above, but the stream uses the caller's table schema.
		/// </summary>
		public void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);

			if (!preparedCmdList.ContainsKey(prepQuery))
			{
				AddAndPrepare(prepQuery);
			}
			FbCommand cmdPrepared = (FbCommand)preparedCmdList[prepQuery];
			FireBirdBaseHelper.FillParamsValue(cmdPrepared.Parameters, prepQuery);
			this.baseRS.Open(cmdPrepared, dbConnParam, tableSchema);
		}


		public void FinishReading()
		{
			this.baseRS.Close();
		}

		/// <summary>
		/// Returns at most maxRecCount rows from the open stream. isEof is set by the stream.
		/// </summary>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			if (!IsReadStreamOpened())
			{
				string errMsg = CultureStrings.ErrRSNotOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			
			return this.baseRS.ReadRecords(maxRecCount, out isEof);
		}

		public bool IsReadStreamOpened()
		{
			return this.baseRS.IsOpened();
		}

		#endregion // IMPDBReadStream

		
		#region IMPDBWriteStream
		
		public void FinishWriting()
		{
			this.baseWS.Close();
		}

		public int WriteRecords(DataTable tableSource)
		{
			return this.WriteRecords(tableSource, null);
		}


		/// <summary>
		/// Requires an open write stream and hands the rows, the ignored-field set and the
		/// delete-flag switch to it. Returns the count the stream reports.
		/// </summary>
		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			int fieldsIgnored = 0;

			if (fieldsToIgnore != null)
			{
				fieldsIgnored = fieldsToIgnore.Count;
			}

			if (!IsWriteStreamOpened())
			{
				string errMsg = string.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			return this.baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
		}

		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			return this.WriteRecords(tableSource, fieldsToIgnore, false);
		}

		/// <summary>
		/// CheckDirAction rejects this when any stream is already open, so only one stream is open
		/// at a time.
		/// </summary>
		public void OpenWriteStream(DataTable tableSchema)
		{
			this.CheckDirAction(CultureStrings.ErrOpenWS + tableSchema.TableName, tableSchema.TableName);
			this.baseWS.Open(tableSchema, dbConnParam);
		}

		public bool IsWriteStreamOpened()
		{
			return this.baseWS.IsOpened();
		}
		#endregion //IMPDBWriteStream


		#region IMPBaseKeysHolder

		/// <summary>
		/// For each row of the key-holder table, raises its stored last key to the current maximum
		/// of the named numeric column. It must run outside a transaction.
		/// </summary>
		public void SyncKeys()
		{
			this.CheckAction(CultureStrings.ErrPKSync);

			if (!this.HasDir(DBConst.PkHolder.TableName))
			{
				string errMsg = string.Format(CultureStrings.ErrPKSyncTableAbsent, 
					DBConst.PkHolder.TableName);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (InTransaction())
			{
				string errMsg = CultureStrings.ErrPKSyncTransOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			FbCommand cmdSync = null;
			try{
				cmdSync = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				cmdSync.CommandText = "select * from " + DBConst.PkHolder.TableName;

				DataTable keyHolderTable = new DataTable(DBConst.PkHolder.TableName);
				FbDataAdapter ad = new FbDataAdapter(cmdSync);
				ad.FillSchema(keyHolderTable , SchemaType.Source);
				ad.Fill(keyHolderTable);
				ad = null;

				// An empty key-holder table leaves nothing to sync.
				if (keyHolderTable.Rows.Count == 0)
				{
					return;
				}
				foreach(DataRow keyRow in keyHolderTable.Rows)
				{
					string tableName = (string)keyRow[DBConst.PkHolder.pkTableName];
					string fieldName = (string)keyRow[DBConst.PkHolder.pkFieldName];
					// A missing table, a missing column or a non-numeric column is logged as a
					// warning and skipped, so one bad row does not stop the others.
					if (!this.HasDir(tableName))
					{
						string errMsg = string.Format(CultureStrings.ErrPKSyncTableAbsent, 
							tableName);
						Log.Write(errMsg, Log.MessageType.Warning, this);
						continue;
					}
					cmdSync.CommandText = "select * from " + tableName;
					ad = new FbDataAdapter(cmdSync);
					DataTable pkPKTable = new DataTable(tableName);
					ad.FillSchema(pkPKTable , SchemaType.Source);
					ad = null;
	
					DataColumn pkCol = null;
					foreach(DataColumn cCol in pkPKTable.Columns)
					{
						// The column name is matched without regard to case. The schema's own
						// spelling is then used in the max query.
						if (string.Compare(cCol.ColumnName, fieldName, true) == 0)
						{
							pkCol = cCol;
							break;
						}
					}
					if (pkCol == null)
					{
						string errMsg = string.Format(CultureStrings.ErrPKSyncColNotFound, 
							tableName, fieldName);
						Log.Write(errMsg, Log.MessageType.Warning, this);
						continue;
					}
					Type pkType = pkCol.DataType;
					if (!IsNumeric(pkType))
					{
						string errMsg = string.Format(CultureStrings.ErrPKSyncColTypeInvalid, 
							tableName, fieldName, pkType.ToString());
						Log.Write(errMsg, Log.MessageType.Warning, this);
						continue;
					}
					cmdSync.CommandText = "select max(" + pkCol.ColumnName + ") from " + tableName;
					object obj = cmdSync.ExecuteScalar();
					long lastPK = 0;
					// An empty table gives max() = NULL, which is treated as 0.
					if (!(obj is DBNull))
					{
						lastPK = Convert.ToInt64(obj);
					}
					// The "lastPK < max" condition only ever raises the stored value. With stored
					// 100 and max 120 it becomes 120; with stored 150 it stays 150.
					cmdSync.CommandText = string.Format(
						"update {0} set {1}={2} where {3}='{4}' and {5}='{6}' and {1}<{2}",
						DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK, 
						lastPK, DBConst.PkHolder.pkTableName, tableName, 
						DBConst.PkHolder.pkFieldName, fieldName);
					cmdSync.ExecuteNonQuery();
				}
				return;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (cmdSync != null)
				{
					cmdSync.Connection = null;
				}
			}
		}

		/// <summary>
		/// Reserves count consecutive keys in its own transaction and returns them in ascending
		/// order. It refuses when a transaction is already open or count is below 1.
		/// </summary>
		public int[] ReservePK(string tableName, string fieldName, int count)
		{
			this.CheckAction(CultureStrings.ErrPKReserve);

			if (InTransaction())
			{
				string errMsg = CultureStrings.ErrPKReserveTransOpened;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (count < 1)
			{
				string errMsg = CultureStrings.ErrPKReserveNumZerro;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			FbCommand cmdSync = null;
			try{
				this.BeginTransaction();
				cmdSync = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				// Adds count to the stored last key. Other callers see the new value once
				// committed, so the block is not handed out twice.
				cmdSync.CommandText = string.Format(
					"update {0} set {1}={1}+{2} where {3}=@PKTABLE and {4}=@PKFIELD",
					DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK,
					count, DBConst.PkHolder.pkTableName,
					DBConst.PkHolder.pkFieldName
					);
				// The whole statement and the two names are upper-cased, so key-holder rows must
				// hold upper-case table and field names. A null name is sent as an empty string.
				cmdSync.CommandText = cmdSync.CommandText.ToUpper();
				cmdSync.Parameters.AddWithValue("@PKTABLE", (tableName ?? "").ToUpper());
				cmdSync.Parameters.AddWithValue("@PKFIELD", (fieldName ?? "").ToUpper());
				cmdSync.ExecuteNonQuery();

				cmdSync.CommandText = string.Format(
					"select * from {0} where {1}=@PKTABLE and {2}=@PKFIELD",
					DBConst.PkHolder.TableName, DBConst.PkHolder.pkTableName, 
					DBConst.PkHolder.pkFieldName
					);
				cmdSync.CommandText = cmdSync.CommandText.ToUpper();
				DataTable keyHolderTable = new DataTable(DBConst.PkHolder.TableName);
				FbDataAdapter ad = new FbDataAdapter(cmdSync);
				ad.Fill(keyHolderTable);
				ad = null;

				// No matching key-holder row means the update changed nothing; this throws, and
				// the catch rolls back.
				if (keyHolderTable.Rows.Count == 0)
				{
					string errMsg = string.Format(CultureStrings.ErrPKReserveColNotFound,
						tableName, fieldName, DBConst.PkHolder.TableName);
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}
				int[] res = new int[count];
				DataRow curRow = keyHolderTable.Rows[0];
				// The reserved block ends at the new stored value. With stored 100 and count 3,
				// the update gives 103, startKey is 101, and the result is {101, 102, 103}.
				int startKey = Convert.ToInt32(curRow[DBConst.PkHolder.lastPK]) - count + 1;
				for (int i = 0; i < count; i++)
				{
					res[i] = startKey + i;
				}
				this.EndTransaction(true);
				return res;
			}
			catch (FbException exc)
			{
				this.EndTransaction(false);
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			catch (Exception err)
			{
				this.EndTransaction(false);
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (cmdSync != null)
				{
					cmdSync.Connection = null;
				}
			}
		}

		public int ReservePK(string tableName, string fieldName)
		{
			// Reserves a block of one and returns its single key.
			int[] iByval = this.ReservePK(tableName, fieldName, 1);
			return iByval[0];
		}

		#endregion //IMPBaseKeysHolder


		#region IMPDbCommandExecuter
		
		/// <summary>
		/// Prepares a query once and caches it under its PrepQuery object. A second call with the
		/// same object returns without doing anything.
		/// </summary>
		public void AddAndPrepare(PrepQuery prepQuery)
		{
			try
			{
				this.CheckAction(CultureStrings.ErrPrepQuery);
				if (this.preparedCmdList.ContainsKey(prepQuery))
				{
					//Already exists
					return;
				}

				FbCommand qCmd = FireBirdBaseHelper.CreateNewCommand(dbConnParam);

				//FireBird requires params be began with @
				qCmd.CommandText = prepQuery.QueryText.Replace(QueryParam.ParamsPref, '@');
					
				FireBirdBaseHelper.FillParameterCollection(qCmd.Parameters, prepQuery, this.dbConnParam);
				// Only commands with parameters are prepared; parameterless ones are cached as
				// plain commands.
				if (qCmd.Parameters.Count > 0)
				{
					qCmd.Prepare();
				}					
				preparedCmdList[prepQuery] = qCmd;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
		}


		/// <summary>
		/// Accepted and ignored.
		/// </summary>
		public void SetQueryCodePage(DBConst.CodePages codePage)
		{
		}


		/// <summary>
		/// Runs raw SQL and returns the first column of the first row, as ExecuteScalar gives it.
		/// </summary>
		public object GetScalar(string query)
		{
			FbCommand getCmd = null;
			this.CheckAction(CultureStrings.ErrSQLExecute + query);

			try
			{
				getCmd = FireBirdBaseHelper.CreateNewCommand(dbConnParam);
				getCmd.CommandText = query;
				return getCmd.ExecuteScalar();
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (getCmd != null)
				{
					getCmd.Connection = null;
				}
			}				
		}


		/// <summary>
		/// Prepares on first use, refills parameter values, and returns ExecuteScalar's result.
		/// </summary>
		public object GetScalar(PrepQuery prepQuery)
		{
			FbCommand cmdPrepared = null;

			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

			try
			{
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery);
				}
				cmdPrepared = (FbCommand)this.preparedCmdList[prepQuery];
				FireBirdBaseHelper.FillParamsValue(cmdPrepared.Parameters, prepQuery);
				return cmdPrepared.ExecuteScalar();
			}
			catch (FbException exc)
			{
				string query = FireBirdBaseHelper.GetQueryForLog(cmdPrepared);
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
		}

		/// <summary>
		/// Runs raw SQL into an unnamed table, loading the schema first so column types are present
		/// even with no rows.
		/// </summary>
		DataTable IMPDbCommandExecuter.GetDir(string query)
		{
			FbCommand	cmdSelect = null;

			this.CheckAction(CultureStrings.ErrSQLExecute + query);
			
			try
			{
				DataTable	res = new DataTable();
				cmdSelect = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				cmdSelect.CommandText = query;
				FbDataAdapter adSelect = new FbDataAdapter(cmdSelect);
				
				adSelect.FillSchema(res, SchemaType.Source);
				adSelect.Fill(res);
				return res;
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc); 
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (cmdSelect != null)
				{
					cmdSelect.Connection = null;
				}
			}
		}
		
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			// Routes through the IMPDataBase explicit form, which supports a schema request.
			IMPDataBase database = this;
			return database.GetDir(prepQuery, needSchema);
		}

		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
		{
			// Routes through the IMPDataBase explicit form, which reads one batch through the read
			// stream.
			IMPDataBase database = this;
			return database.GetDir(prepQuery, topCount);
		}

		/// <summary>
		/// Runs raw SQL and returns the affected row count.
		/// </summary>
		public int ExecuteNonQuery(string query)
		{
			FbCommand getCmd = null;
			this.CheckAction(CultureStrings.ErrSQLExecute + query);

			try
			{
				getCmd = FireBirdBaseHelper.CreateNewCommand(dbConnParam);
				getCmd.CommandText = query;
				return getCmd.ExecuteNonQuery();
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
			finally
			{
				if (getCmd != null)
				{
					getCmd.Connection = null;
				}
			}				
		}



		/// <summary>
		/// Executes prepared command without returning result and creates and prepares it if necessary
		/// </summary>
		/// <param name="prepQuery">PrepQuery object to execute</param>
		/// <returns>Count of records affected</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{
			// The prepared command is cached for reuse; each call only refills its parameter
			// values before executing.
			FbCommand cmdPrepared = null;
			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);

			try
			{
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery);
				}
				cmdPrepared = (FbCommand)this.preparedCmdList[prepQuery];

				FireBirdBaseHelper.FillParamsValue(cmdPrepared.Parameters, prepQuery);
				return cmdPrepared.ExecuteNonQuery();
			}
			catch (FbException exc)
			{
				string query = FireBirdBaseHelper.GetQueryForLog(cmdPrepared);
				string errMsg = FireBirdBaseHelper.FormatError(exc, query);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				Log.Write(err, this);
				throw;
			}
		}
		#endregion // IMPDbCommandExecuter

		/// <summary>
		/// Opens the read stream and returns this instance as the stream. The caller reads with
		/// ReadRecords and must end with FinishReading.
		/// </summary>
		public IMPDataBaseReadStream GetReadStream(string query)
		{
			DataTable tableSchema = null;
			return this.GetReadStream(query, out tableSchema);
		}

		public IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);
			// The read stream runs the raw query and reports its schema table.
			tableSchema = this.baseRS.Open(query, dbConnParam);
			return this;
		}

		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery)
		{
			DataTable tableSchema = null;
			return this.GetReadStream(prepQuery, out tableSchema);
		}

		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema)
		{
			// Goes through OpenReadStream, so the prepared query is cached and its parameter
			// values refilled.
			tableSchema = this.OpenReadStream(prepQuery);
			return this;
		}

		/// <summary>
		/// Creating a database is not offered by this provider; it always logs and throws.
		/// </summary>
		public void CreateDatabase(Hashtable param)
		{
			string errMsg = CultureStrings.ErrCreateDatabaseNotSupported;
			Log.Write(errMsg, Log.MessageType.Error, this);
			throw new MPDbException(errMsg);
		}

		/// <summary>
		/// Deleting a database is not offered by this provider; it always logs and throws.
		/// </summary>
		public void DeleteDatabase(Hashtable param)
		{
			string errMsg = CultureStrings.ErrDeleteDatabaseNotSupported;
			Log.Write(errMsg, Log.MessageType.Error, this);
			throw new MPDbException(errMsg);
		}

		#endregion //Public methods

		#region Private methods

		/// <summary>
		/// Closes whichever streams are open; used by Close before the transaction is ended.
		/// </summary>
		private void CloseStreams()
		{
			if (IsReadStreamOpened())
			{
				FinishReading();
			}

			if (IsWriteStreamOpened())
			{
				FinishWriting();
			}
		}

		/// <summary>
		/// True while either stream is open.
		/// </summary>
		private bool StreamIOMode
		{
			get
			{
				return IsReadStreamOpened() || IsWriteStreamOpened();
			}
		}

		/// <summary>
		/// Variant that takes Firebird transaction options. Unlike the public form, it rejects any
		/// open read stream, including a marking one, and does not rebind the read stream.
		/// </summary>
		private void BeginTransaction(FbTransactionOptions transOption)
		{
			if (!IsOpened())
			{
				string errMsg = CultureStrings.ErrTransDBNotOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (InTransaction())
			{
				string errMsg = CultureStrings.ErrTransAlreadyOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsReadStreamOpened())
			{
				string errMsg = CultureStrings.ErrTransRSOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsWriteStreamOpened())
			{
				string errMsg = CultureStrings.ErrTransWSOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			try
			{
				dbConnParam.dbTrans = dbConnParam.dbConn.BeginTransaction(transOption);
				dbConnParam.inTransaction = true;
				this.SetCmdTransacion(dbConnParam.dbTrans);
			}
			catch (FbException exc)
			{
				dbConnParam.dbTrans = null;
				dbConnParam.inTransaction = false;
				this.SetCmdTransacion(null);
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(errMsg, exc);
			}
			catch (Exception err)
			{
				dbConnParam.dbTrans = null;
				dbConnParam.inTransaction = false;
				this.SetCmdTransacion(null);
				Log.Write(err, this);
				throw;
			}
		}


		private string BuildConnectionString(Hashtable conParam, bool usePool)
		{
			return BuildConnectionString(conParam, usePool, "");
		}

		/// <summary>
		/// Builds the connection string from separate parameters, unless a non-blank full
		/// connection string is given. The table must not be empty.
		/// </summary>
		private string BuildConnectionString(Hashtable conParam, bool usePool, string charsetName)
		{
			if (conParam.Count == 0)
			{
				string errMsg = CultureStrings.ErrConnectionParam;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (conParam.ContainsKey(DBConst.fullConnection))
			{
				string fullConn = (string)conParam[DBConst.fullConnection];
				fullConn = fullConn.Trim();
				if (fullConn.Length > 0)
				{
					// A full connection string wins over everything else, including the pooling
					// flag and the charset.
					return fullConn;
				}
			}

			this.CheckConnParam(conParam);
			FbConnectionStringBuilder builder = new FbConnectionStringBuilder();
		
			builder.DataSource = (string)conParam[DBConst.srvLocation];
			builder.Database = (string)conParam[DBConst.dbName];
			builder.UserID = (string)conParam[DBConst.login];
			builder.Password = (string)conParam[DBConst.psw];
			// Dialect 3 is set on every built connection string.
			builder.Dialect = 3;
			builder.Pooling = usePool;
			
			//To make external tables work properly we must set charset explicitely - no way use database charset.
			if (charsetName != "")
			{
				builder.Charset = charsetName;
			}
			return builder.ConnectionString;
		}

		/// <summary>
		/// Collects every missing key before failing. With login and psw both absent, the message
		/// ends with both names, each followed by ';'.
		/// </summary>
		private void CheckConnParam(Hashtable conParam)
		{
			string errList = "";
			if (!conParam.ContainsKey(DBConst.srvLocation))
			{
				errList += DBConst.srvLocation + ";";
			}
			if (!conParam.ContainsKey(DBConst.dbName))
			{
				errList += DBConst.dbName + ";";
			}
			if (!conParam.ContainsKey(DBConst.login))
			{
				errList += DBConst.login + ";";
			}
			if (!conParam.ContainsKey(DBConst.psw))
			{
				errList += DBConst.psw + ";";
			}

			if (errList.Length > 0)
			{
				string errMsg = CultureStrings.ErrConnectionParamMissed + errList;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
		}

		/// <summary>
		/// Checked in order: connection open, no read stream, no write stream. The first failure
		/// appends its reason to errMsg, logs it and throws.
		/// </summary>
		private void CheckAction(string errMsg)
		{
			if (!IsOpened())
			{
				errMsg += CultureStrings.DBNotOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsReadStreamOpened())
			{
				errMsg += CultureStrings.RSAlreadyOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
			if (IsWriteStreamOpened())
			{
				errMsg += CultureStrings.WSAlreadyOpen;
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
		}

		/// <summary>
		/// Adds a table-existence check to CheckAction. The message is built from the DirAbsent
		/// format with errMsg and the table name.
		/// </summary>
		private void CheckDirAction(string errMsg, string dirName)
		{
			this.CheckAction(errMsg);
			if (!HasDir(dirName))
			{
				errMsg = string.Format(CultureStrings.DirAbsent, errMsg, dirName);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}
		}

		/// <summary>
		/// Only the system-log command and the cached prepared commands are rebound. Temporary
		/// commands get the transaction when they are created or by hand.
		/// </summary>
		private void SetCmdTransacion(FbTransaction trans)
		{
			if (this.cmdSysLog != null)
			{
				cmdSysLog.Transaction = trans;
			}
			IDictionaryEnumerator preparedEnumerator = this.preparedCmdList.GetEnumerator();
			while (preparedEnumerator.MoveNext())
			{
				FbCommand curPrepCmd = (FbCommand)preparedEnumerator.Value;
				curPrepCmd.Transaction = trans;
			}
		}

		/// <summary>
		/// Reads the system-log schema first so the two text parameters get the column lengths,
		/// then prepares an insert whose sequence comes from a generator and whose delete-flag and
		/// update-number fields are fixed at 0.
		/// </summary>
		FbCommand CreateSysLogCmd()
		{
			FbCommand sysLogCmd = null;

			try
			{
				sysLogCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);

				sysLogCmd.CommandText = "select * from " + SyncConst.SysLog.TableName;
				FbDataAdapter adSelect = new FbDataAdapter(sysLogCmd);

				DataTable schema = new DataTable(SyncConst.SysLog.TableName);
				adSelect.FillSchema(schema, SchemaType.Source);

				adSelect = null;

				int dataMaxLen = schema.Columns[SyncConst.SysLog.EventData].MaxLength;

				int dateMaxLen = schema.Columns[SyncConst.SysLog.EventTime].MaxLength;
				
				
				// Indices 2 to 7 fill both the column list and the parameter names ("@" + column
				// constant). That matches the Add calls below and the lookups in SaveToSysLog.
				sysLogCmd.CommandText = string.Format("insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8},{9}) values(gen_id({10},1),@{2},@{3},@{4},@{5},@{6},@{7},0,0)",
					SyncConst.SysLog.TableName, SyncConst.SysLog.Seq, SyncConst.SysLog.SystemID, SyncConst.SysLog.SAreaID, 
					SyncConst.SysLog.CashierID, SyncConst.SysLog.EventTime, SyncConst.SysLog.EventCode, SyncConst.SysLog.EventData, 
					SyncConst.DelFlagField, SyncConst.UpdateNumField, SyncConst.SysLog.SeqGen);

				FbParameterCollection sysLogParams = sysLogCmd.Parameters;

				sysLogParams.Add("@" + SyncConst.SysLog.SystemID, FbDbType.Integer);
				sysLogParams.Add("@" + SyncConst.SysLog.SAreaID, FbDbType.Integer);
				sysLogParams.Add("@" + SyncConst.SysLog.CashierID, FbDbType.Integer);
				sysLogParams.Add("@" + SyncConst.SysLog.EventTime, FbDbType.VarChar, dateMaxLen);
				sysLogParams.Add("@" + SyncConst.SysLog.EventCode, FbDbType.Integer);
				sysLogParams.Add("@" + SyncConst.SysLog.EventData, FbDbType.VarChar, dataMaxLen);
				
				sysLogCmd.Prepare();
			}
			catch (FbException exc)
			{
				string errMsg = FireBirdBaseHelper.FormatError(exc);
				throw new MPDbException(errMsg, exc);
			}
			return sysLogCmd;
		}

		private void ClearSysCommands()
		{
			// Drops the system-log command; it is rebuilt on the next Open when needed.
			this.cmdSysLog = null;
		}

		/// <summary>
		/// Detaches every cached command from the connection and empties the cache, so nothing
		/// stays bound to a closed connection.
		/// </summary>
		private void ClearCommands()
		{
			this.ClearSysCommands();
			foreach(DictionaryEntry de in this.preparedCmdList)
			{
				FbCommand cmd = (FbCommand)this.preparedCmdList[de.Key];
				cmd.Connection = null;
			}
			this.preparedCmdList.Clear();
		}

		/// <summary>
		/// Opens a temporary connection, reads the database default character set from RDB$DATABASE
		/// and closes it in finally, even on failure.
		/// </summary>
		private string LoadCharsetName(string connString)
		{
			FbConnection dbConnection = new FbConnection(connString);
			try
			{
				dbConnection.Open();
				FbCommand cmdCheck = dbConnection.CreateCommand();
				cmdCheck.CommandText = "SELECT RDB$CHARACTER_SET_NAME FROM RDB$DATABASE";
				object charsetNameValue = cmdCheck.ExecuteScalar();
				// A database without a default character set returns NULL here, which is treated
				// as an error.
				if (charsetNameValue == null || charsetNameValue is System.DBNull)
				{
					throw new MPDbException(CultureStrings.CharsetLoadError);
				}
				// Trimmed because the system column can carry trailing blanks, which would not be
				// a valid charset name.
				return ((string)charsetNameValue).Trim();
			}
			finally
			{
				dbConnection.Close();
			}
		}
		#endregion
	}
}
