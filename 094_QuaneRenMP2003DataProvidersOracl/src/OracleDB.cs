using System;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using System.Collections;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.OracleDataProvider
{
	/// <summary>
	/// Oracle implementation of the database provider interfaces.
	/// </summary>
	public class OracleDB : RDMSCommon, IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader, IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter, IMPDataBaseService
	{
		private ConnectionParam dbConnParam;
		private DataBaseReadStream baseRS;
		private DataBaseWriteStream baseWS;
		private OracleCommand cmdSysLog;
		private OracleCommand cmdHasDir;
		private OracleCommand cmdDBUserSchema;
		private OracleCommand cmdDBSystemSchema;
		private Hashtable dbParam;
		private Hashtable preparedCmdList = new Hashtable();

		#region constructor

		public OracleDB() : base()
		{
			this.dbConnParam.inTransaction = false;
			this.dbConnParam.dbConn		   = null;
			this.dbConnParam.dbTrans	   = null;
			this.baseRS = new DataBaseReadStream();
			this.baseWS = new DataBaseWriteStream();
		}

		#endregion constructor

		#region IMPDataBase

		#region connection

		/// <summary>
		/// Opens connection to Oracle database.
		/// </summary>
		/// <param name="conParam">A source object, which provides connection information (name, user, user's credentials, in future could be extended to URI or string of connection).</param>
		public void Open(Hashtable conParam)
		{
			// The defaults are connection pooling on and system log required.
			this.Open(conParam, true, true);
		}
		
		/// <summary>
		/// Opens connection to Oracle database.
		/// </summary>
		/// <param name="conParam">A source object, which provides connection information (name, user, user's credentials, in future could be extended to URI or string of connection).</param>
		/// <param name="usePool">Specifies, whether usage of connection pool will be used</param>
		public void Open(Hashtable conParam, bool usePool)
		{
			this.Open(conParam, usePool, true);
		}

		/// <summary>
		/// Opens connection to Oracle database.
		/// </summary>
		/// <param name="conParam">A source object, which provides connection information (name, user, user's credentials, in future could be extended to URI or string of connection).</param>
		/// <param name="usePool">Specifies, whether usage of connection pool will be used</param>
		/// <param name="useSysLog">Specifies, whether system log syncLog will be used.</param>
		public void Open(Hashtable conParam, bool usePool, bool useSysLog)
		{
			// A second Open on an open object is refused instead of replacing and leaking the
			// live connection.
			if (this.IsOpened())
			{
				string errorMsg = CultureStrings.ErrAlreadyConnected;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			try
			{
				this.useSysLog = useSysLog;
			
				// builds connection string
				string connString = this.BuildConnectionString(conParam, usePool);

				// reset transaction state
				this.dbConnParam.inTransaction = false;
				// connecting to Oracle database
				this.dbConnParam.dbConn = new OracleConnection(connString);
				this.dbConnParam.dbConn.Open();

				// Cached and prepared commands from a previous connection are dropped before new
				// ones are built on this connection.
				ClearCommands();
				// The table-existence command must exist before HasDir is called on the next line,
				// and before any CheckDirAction.
				this.cmdHasDir = CreateHasDirCmd();

				// With the system log enabled, the log table must exist. Opening fails early
				// instead of failing at the first log write.
				if (useSysLog && !this.HasDir(SyncConst.SysLog.TableName))
				{
					string errorMsg = CultureStrings.ErrSyslogAbsent;
					Log.Write(errorMsg, Log.MessageType.ERROR, this);
					throw new MPDbException(errorMsg);
				}
			
				if (useSysLog)
					this.cmdSysLog = CreateSysLogCmd();

				// Both schema-lookup commands are created on every open. The stream and helper
				// calls receive the user one, and system-directory queries receive the system one.
				this.cmdDBUserSchema	= CreateDBSchemaCmd(false);
				this.cmdDBSystemSchema	= CreateDBSchemaCmd(true);

				// copying parameters for outputting purpose
				this.dbParam = RDMSCommon.CopyParam(conParam);
			}
			catch (OracleException oraEx)
			{
				// cleaning up
				this.ClearSysCommands();
				// close connection
				if (this.IsOpened())
					this.dbConnParam.dbConn.Close();
				this.dbConnParam.dbConn = null;

				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				// cleaning up
				this.ClearSysCommands();
				// close connection
				if (this.IsOpened())
					this.dbConnParam.dbConn.Close();
				this.dbConnParam.dbConn = null;

				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Closes connection to Oracle database.
		/// </summary>
		public void Close()
		{
			try
			{
				if (this.IsOpened())
				{
					// The order matters. Streams are closed first, then any open transaction is
					// rolled back, and only then is the connection closed.
					this.CloseStreams();
					if (this.InTransaction())
					{
						// Closing always rolls back an unfinished transaction. It is never
						// committed implicitly.
						this.EndTransaction(false);
					}
					this.dbConnParam.dbConn.Close();
					
					ClearCommands();
				}
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			finally 
			{
				this.dbConnParam.dbConn = null;
				this.baseRS = new DataBaseReadStream();
				this.baseWS = new DataBaseWriteStream();
				this.dbParam = null;
			}
		}

		/// <summary>
		/// Contains connection parameters, used for connection to database during its Open operation.
		/// </summary>
		public Hashtable DBParam
		{
			get {return this.dbParam;}
		}
		#endregion connection

		#region transaction

		/// <summary>
		/// Begins a transaction using default database isolation level (usually is ReadCommitted).
		/// </summary>
		public void BeginTransaction()
		{
			// The default isolation level is ReadCommitted.
			this.BeginTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// Begins a transaction
		/// </summary>
		/// <param name="isolationLevel">Specifies the isolation level for the transaction.</param>
		public void BeginTransaction(IsolationLevel isolationLevel)
		{
			if (!this.IsOpened())
			{
				string errorMsg = CultureStrings.ErrTransDBNotOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			if (this.InTransaction())
			{
				string errorMsg = CultureStrings.ErrTransAlreadyOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
			
			// A read stream is only tolerated here when it marks records as read. Such a stream is
			// rebound to the new transaction below, so its updates become part of it.
			if (this.IsReadStreamOpened() && !this.baseRS.MarkRecordsAsRead)
			{
				string errorMsg = CultureStrings.ErrTransRSOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
			
			// A write stream cannot be pulled into a transaction after it has been opened, so
			// opening a transaction while one is active is refused.
			if (this.IsWriteStreamOpened())
			{
				string errorMsg = CultureStrings.ErrTransWSOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			try
			{
				//workaround to use ReadCommitted instead ReadUncommitted in Oracle
				if (isolationLevel == IsolationLevel.ReadUncommitted || isolationLevel == IsolationLevel.Snapshot)
					isolationLevel = IsolationLevel.ReadCommitted;
				
				this.dbConnParam.dbTrans = this.dbConnParam.dbConn.BeginTransaction(isolationLevel);
				this.dbConnParam.inTransaction = true;
				// The open read stream captured the connection parameters when it was opened. It
				// must get the new copy that carries dbTrans.
				if (this.baseRS.IsOpened() && this.baseRS.MarkRecordsAsRead)
				{
					this.baseRS.SetConnectionParam(this.dbConnParam);
				}
				
				// An Oracle command on a connection with a pending transaction must have that
				// transaction assigned, or executing it fails. Every cached command is switched
				// here.
				SetCmdTransacion(this.dbConnParam.dbTrans);
			}
			catch (OracleException oraEx)
			{
				// On failure all state is reset, so InTransaction() reports false and no cached
				// command points at a dead transaction.
				this.dbConnParam.dbTrans = null;
				this.dbConnParam.inTransaction = false;
				SetCmdTransacion(null);

				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				this.dbConnParam.dbTrans = null;
				this.dbConnParam.inTransaction = false;
				SetCmdTransacion(null);

				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Finishes transaction, if transaction was started.
		/// </summary>
		/// <param name="commitTrans">Specifies, whether current transaction will be committed or rollbacked</param>
		public void EndTransaction(bool commitTrans)
		{
			try
			{
				// Rolling back when no transaction is active is a silent no-op. This lets Close
				// and the error paths call EndTransaction(false) unconditionally.
				if (!this.InTransaction() && !commitTrans)
				{
					return;
				}
				
				// Committing without an active transaction is an error. The finally block still
				// resets the state.
				if (!this.InTransaction() & commitTrans)
				{
					string errorMsg = CultureStrings.ErrCommit;
					Log.Write(errorMsg, Log.MessageType.ERROR, this);
					throw new MPDbException(errorMsg);
				}

				if (commitTrans)
				{
					this.dbConnParam.dbTrans.Commit();
				}
				else
				{
					this.dbConnParam.dbTrans.Rollback();
				}
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			finally
			{
				this.dbConnParam.inTransaction = false;
				this.dbConnParam.dbTrans = null;
				// Cached commands are detached from the finished transaction, so later statements
				// run outside it.
				SetCmdTransacion(null);
			}
		}

		#endregion transaction

		#region data

		/// <summary>
		/// Full updates content of one table by other table. Current implementation is pretty slow, because does not make assumptions,
		/// that source table is same row-by-row as target.
		/// </summary>
		/// <param name="tableSource">Source table.</param>
		/// <returns>Number of rows, inserted into database.</returns>
		public int UpdateDir(DataTable tableSource)
		{
            return UpdateDir(tableSource, null);
		}

        /// <summary>
        /// Full updates content of one table by other table. Current implementation is pretty slow, because does not make assumptions,
        /// that source table is same row-by-row as target.
        /// </summary>
        /// <param name="tableSource">Source table.</param>
        /// <param name="fieldsToIgnore">List of fields to ignore during insert of updates</param>
        /// <returns>Number of rows, inserted into database.</returns>
        public int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			bool inInternalTrans = false;
			int insertCount = 0;
			this.CheckDirAction(CultureStrings.ErrDirUpdate + tableSource.TableName, tableSource.TableName);
		
			try
			{
				// A transaction is started only if the caller has none. A caller's transaction is
				// left open for the caller to commit or roll back.
				if (!this.InTransaction())
				{
					this.BeginTransaction();
					inInternalTrans = true;
				}
			
				// Clone copies only the schema, so the write stream is opened on the table layout
				// without its rows.
				DataTable schemaTable = tableSource.Clone();
				this.OpenWriteStream(schemaTable);
				insertCount = this.WriteRecords(tableSource, fieldsToIgnore);
				// The write stream is finished before the internal commit, so all buffered rows
				// are part of it.
				this.FinishWriting();

				if (inInternalTrans)
				{
					this.EndTransaction(true);
				}
			}
			catch (OracleException oraEx)
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}

				String errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}
				// On a non-Oracle failure the write stream is closed. Otherwise CheckAction would
				// reject every later operation.
				if (this.IsWriteStreamOpened())
					this.baseWS.Close();
				Log.Write(e, this);
				throw;
			}

			return insertCount;
		}

		/// <summary>
		/// Builds schema DataTable for specified database directory
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <returns>Returns schema as DataTable instance.</returns>
		public DataTable GetDirSchema(string dirName)
		{
			this.CheckDirAction(CultureStrings.ErrSchemaRetrieve + dirName, dirName);

			try
			{
				System.Data.DataTable dt = new System.Data.DataTable(dirName);
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = String.Format("select * from {0}", dirName);
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.FillSchema(dt, System.Data.SchemaType.Source);

				return dt;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}			
		}

		/// <summary>
		/// Gets requested database directory as .NET DataTable object. Is slower than OpenReadStream/ReadRecords/CloseReadStream construction, 
		/// because does not provide posibility to read any part of dataset independently.
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <returns>Directory represented as .NET DataTable object</returns>
		public DataTable GetDir(string dirName)
		{
			return this.GetDir(dirName, "", "", "", false);
		}


		/// <summary>
		/// Gets requested database directory as .NET DataTable object. Is slower than OpenReadStream/ReadRecords/CloseReadStream construction, 
		/// because does not provide posibility to read any part of dataset independently.
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="topCount">Number of rows to retrieve from table. -1 means all rows.</param>
		/// <returns>Directory represented as .NET DataTable object</returns>
		public DataTable GetDir(string dirName, int topCount)
		{
			return this.GetDir(dirName, topCount, "", "");
		}
		
		/// <summary>
		/// Gets requested database directory as .NET DataTable object. Is slower than OpenReadStream/ReadRecords/CloseReadStream construction, 
		/// because does not provide posibility to read any part of dataset independently.
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="topCount">Number of rows to retrieve from table. -1 means all rows.</param>
		/// <param name="condWhere">SQL string, which is used in WHERE clause during data selection for directory.</param>
		/// <param name="condOrder">SQL string, which is used in ORDER BY clause during data selection for directory.</param>
		/// <returns>Directory represented as .NET DataTable object</returns>
		public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
		{
			string op = CultureStrings.ErrDirRead + dirName;
			this.CheckDirAction(op, dirName);
			try
			{
				string selectQuery = OracleBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, "", topCount);

				System.Data.DataTable dt = new System.Data.DataTable(dirName);
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = selectQuery;
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.FillSchema(dt, System.Data.SchemaType.Source);
				da.Fill(dt);

				return dt;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Gets requested database directory as .NET DataTable object. Is slower than OpenReadStream/ReadRecords/CloseReadStream construction, 
		/// because does not provide posibility to read any part of dataset independently.
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="condWhere">SQL string, which is used in WHERE clause during data selection for directory.</param>
		/// <param name="condOrder">SQL string, which is used in ORDER BY clause during data selection for directory.</param>
		/// <param name="saleAreaID">Concrete saleAreaID to be used during dir's retrievment. If specified - field "SALEAREAID" of table
		/// will be used to filter rows.</param>
		/// <param name="markRecordsAsRead">If it's true, then all rows, which are fetched, will be marked as "read", i.e. they will be changed 
		/// for the moment of read. In this case Timestamp colum will be set equal to NULL</param>
		/// <returns>Directory represented as .NET DataTable object</returns>
		public DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			bool inInternalTrans = false;
			string op = CultureStrings.ErrDirRead + dirName;
			this.CheckDirAction(op, dirName);
			try
			{
				string selectQuery = OracleBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);

				// Marking rows as read updates them, so it runs in a transaction. One is started
				// only when the caller has none.
				if (!this.InTransaction() & markRecordsAsRead)
				{
					this.BeginTransaction();
					inInternalTrans = true;
				}

				System.Data.DataTable dt = new System.Data.DataTable(dirName);
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = selectQuery;
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.FillSchema(dt, System.Data.SchemaType.Source);
				da.Fill(dt);

				if (markRecordsAsRead)
				{
					// Rows are marked after the fill and before the commit, so the read and the
					// marking commit or roll back together.
					OracleBaseHelper.MarkRecordsAsRead(dt, this.dbConnParam, this.cmdDBUserSchema);
				}

				if (inInternalTrans)
				{
					this.EndTransaction(true);
				}

				return dt;
			}
			catch (OracleException oraEx)
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}

				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}
				Log.Write(e, this);
				throw;
			}
		}

		#region IMPDataBase_GetDir

		/// <summary>
		/// Gets a directory as DataTable by ready query.
		/// </summary>
		/// <param name="prepQuery">Prepared query class</param>
		/// <param name="needSchema">If true DataTable will filled with schema</param>
		/// <returns></returns>		
        [CLSCompliant(false)]
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			return GetDir(prepQuery, needSchema, false);
		}

		/// <summary>
		/// Gets a directory as DataTable by ready query
		/// </summary>
		/// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
        [CLSCompliant(false)]
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
		{
			this.OpenReadStream(prepQuery);
			try 
			{
				bool eof;
				// eof is not returned. The table holds at most topCount rows and the rest of the
				// result is discarded.
				return this.ReadRecords(topCount, out eof);
			}
			finally 
			{
				this.FinishReading();
			}
		}

        /// <summary>
        /// Gets a directory as DataTable by ready query
        /// </summary>
        /// <param name="prepQuery">Prepared query class</param>
        /// <param name="needSchema">If true DataTable will filled with schema</param>
        /// <param name="topCount">Maximal records number to be retrieved</param>
        /// <returns></returns>
        /// 
        [CLSCompliant(false)]
        public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
        {
            return ((IMPDataBase)this).GetDir(prepQuery, topCount);
        }

		#endregion IMPDataBase_GetDir

		/// <summary>
		/// Modifies database directory (not a structure, but values in rows).
		/// </summary>
		/// <param name="dirName">Directory's name.</param>
		/// <param name="dirFields">
		/// Fields, which has to be modified. Key is a name of field, value - is a value to set for field. Please, note, that if "strings" 
		/// has to be set as new values, they must be quoted in single quotes.
		/// </param>
		/// <param name="cond">Condition, using which data has to be filtered, e.g. can be String.Format("rowid in (select rowid from {0} where {1})", table, cond_about_joins).</param>
		/// <returns>Number of modified rows, number of matched rowz or any (depends on RDMS).</returns>
		public int ModifyDir(string dirName, Hashtable dirFields, string cond)
		{
			OracleCommand cmd = null;

			CheckDirAction(CultureStrings.ErrDirUpdate + dirName, dirName);

			try
			{
				// An empty or whitespace condition adds no WHERE clause, so the update applies to
				// every row of the table.
				cond = cond.Trim();

				StringBuilder bld = new StringBuilder("update " + dirName + " SET ");
				// An empty field list would give "update T SET" with nothing after it, so it is
				// rejected first.
				if (dirFields.Count == 0)
				{
					throw new MPDbException(String.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName));
				}

				// Commas go between fields only. For three fields the text is "a=1,b=2,c=3",
				// because the comma is written while cnt is 1 and 2 but not 3.
				short cnt = 1;
				foreach (DictionaryEntry de in dirFields)
				{
					string name  = (string)de.Key;
					// Keys and values must be strings. Any other type fails the cast here.
					string value = (string)de.Value;

					name.Trim();
					if (name.Length == 0)
					{
						string errorMsg = String.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);
						Log.Write(errorMsg, Log.MessageType.ERROR, this);
						throw new MPDbException(errorMsg);
					}

					value = NormalizeValue(value);

					bld.Append(name + "=" + value);
					if (cnt < dirFields.Count)
					{
						bld.Append(",");
					}
					++cnt;
				}
				if (cond.Length > 0)
				{
					bld.Append(" where " + cond);
				}

				cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = bld.ToString();
				return cmd.ExecuteNonQuery();
			}
			catch (OracleException oraEx)
			{
				// The failing statement text is added to the error message, so the logged error
				// shows the generated SQL.
				String query = "";
				if( cmd != null )
				{
					query = "SQL Query=\"" + cmd.CommandText +"\"";
				}
				query = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(query, Log.MessageType.ERROR, this);
				throw new MPDbException(query, oraEx);
			}
		}
		
		/// <summary>
		/// Determines whether database has specific directory.
		/// </summary>
		/// <param name="dirName">Name of directory.</param>
		/// <returns></returns>
		public bool HasDir(string dirName)
		{
			try
			{
				// The dictionary views store unquoted names in upper case, so the lookup is
				// upper-cased first.
				dirName = dirName.ToUpper();
				OracleParameterCollection pCol = this.cmdHasDir.Parameters;
				pCol[":TABLE_NAME"].Value = dirName;

				// The query returns a row only if a table or a view with that name exists. No row
				// gives null.
				object ret = this.cmdHasDir.ExecuteScalar();
				if (ret == null || ret is System.DBNull)
					return false;
				
				return true;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);				
			}
		}

		/// <summary>
		/// Clears entire directory in database or only its rows marked with special DELFLAG flag.
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="deleteAll">
		/// If True - all rows will be removed from database.
		/// If False - only rows marked with DELFLAG=1 will be removed.
		/// </param>
		/// <returns>Number of deleted rows.</returns>
		public int ClearDir(string dirName, bool deleteAll)
		{
			OracleCommand cmd = null;

			CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

			try
			{
				int rowsAffected = 0;
				cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				// With deleteAll false, only rows with DELFLAG=1 are removed. The table must have
				// a DELFLAG column.
				if (deleteAll)
				{
					cmd.CommandText = "delete from " + dirName;
					rowsAffected = cmd.ExecuteNonQuery();
				}
				else
				{
					cmd.CommandText = "delete from " + dirName + " where DELFLAG=1";
					rowsAffected = cmd.ExecuteNonQuery();
				}

				return rowsAffected;
			}
			catch (OracleException oraEx)
			{
				String query = "";
				if( cmd != null )
				{
					query = "SQL Query=\"" + cmd.CommandText +"\"";
				}
				query = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(query, Log.MessageType.ERROR, this);
				throw new MPDbException(query, oraEx);
			}
		}

		/// <summary>
		/// Deletes rows of directory in database, which match the specified condition (all rows if condition is empty).
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="condWhere">SQL string, which is used in WHERE clause during data deletion for directory.</param>
		/// <returns>Number of deleted rows.</returns>
		public int ClearDir(string dirName, string condWhere)
		{
			OracleCommand cmd = null;

			CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

			try
			{
				int rowsAffected = 0;
				cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				// An empty or whitespace condition deletes all rows of the table.
				if (condWhere.Trim().Length == 0)
				{
					cmd.CommandText = "delete from " + dirName;
					rowsAffected = cmd.ExecuteNonQuery();
				}
				else
				{
					cmd.CommandText = "delete from " + dirName + " where " + condWhere;
					rowsAffected = cmd.ExecuteNonQuery();
				}

				return rowsAffected;
			}
			catch (OracleException oraEx)
			{
				String query = "";
				if( cmd != null )
				{
					query = "SQL Query=\"" + cmd.CommandText +"\"";
				}
				query = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(query, Log.MessageType.ERROR, this);
				throw new MPDbException(query, oraEx);
			}
		}

		/// <summary>
		/// Clears specific directory in database (rows are identified by DataTable).
		/// </summary>
		/// <param name="dirToDel">DataTable with rows to delete. Each row must have at least PK fields set.</param>
		/// <param name="delMarked">
		/// If True - only rows of the table in Deleted state will be removed from database.
		/// If False - all rows of the table will be removed from database.
		/// </param>
		/// <returns>The number of rows cleared.</returns>
		public int ClearDir(DataTable dirToDel, bool delMarked)
		{
			OracleCommand cmd = null;
			bool inInternalTrans = false;
			int rowsAffected = 0;

			CheckDirAction(CultureStrings.ErrRecordsDel + dirToDel.TableName, dirToDel.TableName);

			try
			{
				// An empty input table returns 0 before any database work or transaction is
				// started.
				if (dirToDel.Rows.Count == 0)
					return 0;
								
				string selectQuery = "select * from " + dirToDel.TableName;
				cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = selectQuery;

				System.Data.DataTable dirInfo = new System.Data.DataTable(dirToDel.TableName);
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				// The target table's own schema is read from the database. Its primary key decides
				// the WHERE clause, not the key of the input table.
				da.FillSchema(dirInfo, System.Data.SchemaType.Source);
				da = null;

				// Without a primary key, rows cannot be identified one by one, so deletion is
				// refused.
				if (dirInfo.PrimaryKey.Length == 0)
				{
					string errMsg = CultureStrings.ErrRecordsDel + dirToDel.TableName + CultureStrings.ErrPKAbsent;
					Log.Write(errMsg, Log.MessageType.ERROR, this);
					throw new MPDbException(errMsg);
				}

				OracleBaseHelper.CheckSchema(dirInfo, dirToDel);
				
				// create delete statement using OracleParameters
				BaseColTypeInfo[] columnsType = OracleBaseHelper.FillColumnsType(dirToDel.TableName, this.cmdDBUserSchema);
				cmd.Parameters.Clear();
				OracleParameterCollection pCol = cmd.Parameters;
				DataColumn [] pColumns = dirInfo.PrimaryKey;

				// The statement is built once and reused for every row with new parameter values.
				// With key columns A and B it reads "delete from T where A=:A and B=:B".
				StringBuilder sbCmd = new StringBuilder("delete from  " + dirInfo.TableName + " where ");
				
				// create condition on primary key columns
				for (int i = 0; i < pColumns.Length; ++i)
				{
					if (i > 0)
						sbCmd.Append(" and ");

					sbCmd.Append(pColumns[i].ColumnName);
					sbCmd.Append("=:");
					sbCmd.Append(pColumns[i].ColumnName);
					
					// parameter name
					StringBuilder sbPName = new StringBuilder(":");
					sbPName.Append(pColumns[i].ColumnName);

					// parameter properies
					BaseColTypeInfo ti = columnsType[pColumns[i].Ordinal];
					int size = pColumns[i].MaxLength;
					// MaxLength is -1 for columns without a length, such as numbers. A size of 0
					// is passed in that case.
					if (size < 0)
						size = 0;
					OracleParameter param = new OracleParameter(sbPName.ToString(), ti.DataType, size);
					if (ti.hasPrecision)
					{
						param.Precision = ti.Precision;
						param.Scale = ti.Scale;
					}
					
					// adding parameter
					pCol.Add(param);
				}
				
				cmd.CommandText = sbCmd.ToString();
				// The command is prepared once, before the row loop, and executed once per row.
				cmd.Prepare();


				if (!this.InTransaction())
				{
					this.BeginTransaction();
					// This command was created before the transaction began. SetCmdTransacion
					// covers only cached commands, so the transaction is assigned here by hand.
					cmd.Transaction = this.dbConnParam.dbTrans;
					inInternalTrans = true;
				}

				// filling parameters
				foreach (DataRow dr in dirToDel.Rows)
				{
					// With delMarked set, only rows in Deleted state are sent. Otherwise every row
					// is deleted by its key.
					if (!delMarked || dr.RowState == DataRowState.Deleted) 
					{
						for (int i = 0; i < pColumns.Length; ++i)
						{
							// The current values of a Deleted row cannot be read, so the original
							// version supplies the key.
							if (dr.RowState == DataRowState.Deleted)
							{
								cmd.Parameters[":" + pColumns[i].ColumnName].Value = dr[pColumns[i].ColumnName, DataRowVersion.Original];
							}
							else
								cmd.Parameters[":" + pColumns[i].ColumnName].Value = dr[pColumns[i].ColumnName];
						}
						// A row whose key is no longer present adds 0 to the count and does not
						// fail.
						rowsAffected += cmd.ExecuteNonQuery();
					}
				}

				if (inInternalTrans)
				{
					this.EndTransaction(true);
				}
				
				return rowsAffected;
			}
			catch (OracleException oraEx)
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}

				String query = "";
				if( cmd != null )
				{
					String qWithValues = OracleBaseHelper.GetQueryForLog(cmd);
					query = OracleBaseHelper.FormatError(oraEx, qWithValues);
				}
				else
				{
					query = OracleBaseHelper.FormatError(oraEx);
				}
				Log.Write(query, Log.MessageType.ERROR, this);
				throw new MPDbException(query, oraEx);
			}
			catch(Exception e) 
			{
				if (inInternalTrans)
				{
					this.EndTransaction(false);
				}
                Log.Write(e, this);
				throw;
			}

		}
		#endregion data

		#region extended information (not critical)

		/// <summary>
		/// Specifies, whether IMPDataBase will support stream reading/writing manipulation
		/// </summary>
		/// <returns>Returns true if connection provider supports stream reading/writing</returns>
		public bool SupportsStreamIO()
		{
			// Streaming is always supported by this provider.
			return true;
		}

		/// <summary>
		/// Specifies, whether database stream connection is opened.
		/// </summary>
		/// <returns>Returns true if database was is open</returns>
		public bool IsOpened()
		{
			return this.dbConnParam.dbConn != null && this.dbConnParam.dbConn.State == ConnectionState.Open;
		}

		/// <summary>
		/// Return version of volume engine
		/// </summary>
		/// <returns>Version of volume engine</returns>
		public string GetRDMSVersion()
		{
			try 
			{
				if (!IsOpened())
				{
					string errorMsg = CultureStrings.ErrDBVersion;
					Log.Write(errorMsg, Log.MessageType.ERROR, this);
					throw new MPDbException(errorMsg);
				}
				return this.dbConnParam.dbConn.ServerVersion;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
		}

		/// <summary>
		/// Return name volume engine
		/// </summary>
		/// <returns>Name volume engine</returns>
		public String GetRDMSName()
		{
			return "Oracle";
		}

		/// <summary>
		/// not supported yet
		/// </summary>
		/// <param name="timeout"></param>
		public void SetTimeout(int timeout)
		{
			// NA
		}

		/// <summary>
		/// not supported yet
		/// </summary>
		/// <returns></returns>
		public int GetTimeout()
		{
			// -1 means that no timeout is managed here. SetTimeout stores nothing.
			return -1;
		}

		/// <summary>
		/// Identifier of engine
		/// </summary>
		/// <returns></returns>
		public DBType GetEngineType()
		{
			return DBType.ORACLE;
		}


		#endregion  extended information (not critical)

		#region other

		/// <summary>
		/// Writes log entries to internal database log
		/// </summary>
		/// <param name="systemID">ID of source system</param>
		/// <param name="sAreaID">ID of sale area</param>
		/// <param name="cashierID">ID of cashier</param>
		/// <param name="eventCode">Event code</param>
		/// <param name="eventData">Event description</param>
		public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData)
		{
			try
			{
				// Logging needs an open connection. The error here is not written to the file log.
				if (!this.IsOpened())
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}

				// CheckSysLog is from the base class. The prepared log command only exists when
				// Open was called with useSysLog.
				CheckSysLog();

				// actual work
				OracleParameterCollection pCol = this.cmdSysLog.Parameters;

				// cropping evetData for length
				int evDataLen = pCol[":" + SyncConst.SysLog.EventData].Size;
				if (eventData.Length > evDataLen)
				{
					eventData = eventData.Substring(0, evDataLen);
				}

				pCol[":" + SyncConst.SysLog.SystemID].Value  = systemID;
				pCol[":" + SyncConst.SysLog.SAreaID].Value   = sAreaID;
				pCol[":" + SyncConst.SysLog.CashierID].Value = cashierID;
				pCol[":" + SyncConst.SysLog.EventCode].Value = eventCode;
				pCol[":" + SyncConst.SysLog.EventData].Value = eventData;
				// The event time is sent as text formatted by DateTimeHelper. It is not passed as
				// a date value.
				pCol[":" + SyncConst.SysLog.EventTime].Value = DateTimeHelper.ToLogDate(DateTime.Now);
				
				this.cmdSysLog.ExecuteScalar();
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				throw new MPDbException(errorMsg, oraEx);
			}
		}

		/// <summary>
		/// Writes log entries to DataSyncLog database table
		/// </summary>
		/// <param name="systemID">ID of source system</param>
		/// <param name="eventCode">Event code</param>
		/// <param name="eventData">Event description</param>
		public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
		{
			OracleCommand cmd = null;
			
			try
			{
				if (!this.IsOpened())
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}
				
				// preparing command
				cmd = dbConnParam.dbConn.CreateCommand();
				if(dbConnParam.inTransaction) 
				{
					cmd.Transaction = this.dbConnParam.dbTrans;
				}

				cmd.CommandText = "select * from " + SyncConst.DataSyncLog.TableName;
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				DataTable dirInfo = new System.Data.DataTable(SyncConst.DataSyncLog.TableName);
				// The schema is read only to learn the length of the event-data column, used for
				// cropping below.
				da.FillSchema(dirInfo, System.Data.SchemaType.Source);
				da = null;

				// cropping evetData for length
				String timeStamp = DateTimeHelper.ToLogDate(DateTime.Now);
				int dataLen = dirInfo.Columns[SyncConst.DataSyncLog.EventData].MaxLength;
				// MaxLength is -1 when the length is unknown, so no cropping is done then. A null
				// eventData also skips cropping.
				if (eventData != null && dataLen >= 0 && eventData.Length > dataLen)
				{
					eventData = eventData.Substring(0, dataLen);
				}

				cmd.CommandText = String.Format(
					"insert into {0} ({1},{2},{3},{4},{5}) values({6}.NEXTVAL,{7},'{8}',{9},:EVENTDATA)", 
					SyncConst.DataSyncLog.TableName, 
					SyncConst.DataSyncLog.Seq, SyncConst.DataSyncLog.SystemID, SyncConst.DataSyncLog.EventTime, SyncConst.DataSyncLog.SyncAction, SyncConst.DataSyncLog.EventData,
					SyncConst.DataSyncLog.SeqGen, 
					systemID.ToString(), timeStamp, eventCode.ToString());
				// The event text goes in as a bind parameter, so quotes in it cannot break the
				// statement. Null is stored as DBNull.
				cmd.Parameters.Add(":EVENTDATA", OracleType.VarChar).Value = (eventData == null) ? (object)DBNull.Value : eventData;
				
				cmd.ExecuteScalar();
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				throw new MPDbException(errorMsg, oraEx);
			}
			finally
			{
				if (cmd != null)
					cmd.Connection = null;
			}
		}

		/// <summary>
		/// Creates IMPSchemaProvider instance.
		/// </summary>
		/// <returns>IMPSchemaProvider instance.</returns>
		public ISchemaProvider CreateSchemaProvider()
		{
			return new SchemaProvider(this);
		}
		#endregion other
		#endregion IMPDataBase

		#region IMPDataBaseReadStream

		/// <summary>
		/// Open read-stream for specified database directory
		/// </summary>
		/// <param name="dirName">Directory's name</param>
		/// <param name="condWhere">SQL string, which is used in WHERE clause during data selection for directory.</param>
		/// <param name="condOrder">SQL string, which is used in ORDER BY clause during data selection for directory.</param>
		/// <param name="saleAreaID">Concrete saleAreaID to be used during dir's retrievment. If specified - field "SALEAREAID" of table
		/// will be used to filter rows.</param>
		/// <param name="markRecordsAsRead">If it's true, then all rows, which are fetched, will be marked as "read", i.e. they will be changed 
		/// for the moment of read. In this case Timestamp colum will be set equal to NULL</param>
		/// <returns>Returns DataTable (with no data), which has schema like requested dir</returns>
		public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{			
			this.CheckDirAction(CultureStrings.ErrOpenRSForDir + dirName, dirName);
			return this.baseRS.Open(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead, this.dbConnParam, this.cmdDBUserSchema);
		}

		/// <summary>
		/// Opens read-stream by ready query.
		/// </summary>
		/// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
		public DataTable OpenReadStream(PrepQuery prepQuery)
		{
            // Only one stream may be open at a time. CheckAction rejects this call while a read or
            // write stream is already open.
            CheckAction(CultureStrings.ErrOpenRS);

			// first time usage
			if (!this.preparedCmdList.ContainsKey(prepQuery))
			{
				this.AddAndPrepare(prepQuery);
			}
			OracleCommand cmd = (OracleCommand)this.preparedCmdList[prepQuery];
			// filling parameter
			OracleBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);
			return this.baseRS.Open(cmd, this.dbConnParam, this.cmdDBUserSchema);
		}

        /// <summary>
        /// Opens read-stream by ready query.
        /// </summary>
        /// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
        /// <param name="tableSchema">DataTable which schema is used</param>
        public void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema)
        {
            CheckAction(CultureStrings.ErrOpenRS);

            // first time usage
            if (!this.preparedCmdList.ContainsKey(prepQuery))
            {
                this.AddAndPrepare(prepQuery);
            }
            OracleCommand cmd = (OracleCommand)this.preparedCmdList[prepQuery];
            // filling parameter
            OracleBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);
            this.baseRS.Open(cmd, this.dbConnParam, this.cmdDBUserSchema, tableSchema);
        }

		/// <summary>
		/// Closes database stream for read
		/// </summary>
		public void FinishReading()
		{
			this.baseRS.Close();
		}

		/// <summary>
		/// Reads data of certain directory from database stream.
		/// </summary>
		/// <param name="maxRecCount">Max records to be read. -1 all records from stream</param>
		/// <param name="isEof">True if EOS reached. Data table will contain rows that was fetched.</param>
		/// <returns>Read data</returns>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			// The check is repeated here because ReadRecords is also reachable through the
			// interfaces.
			if (!IsReadStreamOpened())
			{
				String errorMsg = CultureStrings.ErrRSNotOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			return this.baseRS.ReadRecords(maxRecCount, out isEof);
		}

		/// <summary>
		/// Check if readstream is opened
		/// </summary>
		/// <returns>True if it's opened</returns>
		public bool IsReadStreamOpened()
		{
			return this.baseRS.IsOpened();
		}
		#endregion IMPDataBaseReadStream

		#region IMPDataBaseWriteStream

		/// <summary>
		/// Finish writing to database stream.
		/// </summary>
		public void FinishWriting()
		{
			this.baseWS.Close();
		}

		/// <summary>
		/// Writes records
		/// </summary>
		/// <param name="tableSource">Table with data rows</param>
		/// <returns>Num of rows actually inserted</returns>
		public int WriteRecords(DataTable tableSource) 
		{
			// Passing null means no fields are ignored.
			return this.WriteRecords(tableSource, null);
		}

        /// <summary>
        /// Writes records using specified list of fields to ignore
        /// </summary>
        /// <param name="tableSource">Table with data rows</param>
        /// <returns>Num of rows actually inserted</returns>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
        {
            if (!IsWriteStreamOpened())
            {
                string errorMsg = String.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);
                Log.Write(errorMsg, Log.MessageType.ERROR, this);
                throw new MPDbException(errorMsg);
            }

            return this.baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
        }

        /// <summary>
        /// Writes records using specified list of fields to ignore
        /// </summary>
        /// <param name="tableSource">Table with data rows</param>
        /// <returns>Num of rows actually inserted</returns>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
        {
            // By default, DELFLAG is not processed during writing.
            return WriteRecords(tableSource, fieldsToIgnore, false);
        }

		/// <summary>
		/// Open write-stream
		/// </summary>
		/// <param name="tableSchema">Target table schema.</param>
		public void OpenWriteStream(DataTable tableSchema)
		{
			// Opening a write stream also requires that no other stream is open and that the
			// target table exists.
			CheckDirAction(CultureStrings.ErrOpenWS + tableSchema.TableName, tableSchema.TableName);
			this.baseWS.Open(tableSchema, this.dbConnParam, this.cmdDBUserSchema);
		}

		/// <summary>
		/// Check if writestream is opened
		/// </summary>
		/// <returns>True if it's opened</returns>
		public bool IsWriteStreamOpened()
		{
			return this.baseWS.IsOpened();
		}

		#endregion IMPDataBaseWriteStream

		#region IMPBaseKeysHolder

		/// <summary>
		/// Updates __PkHolder directory (creates new pk dirs and updates existing ones).
		/// </summary>
		public void SyncKeys()
		{
			this.CheckAction(CultureStrings.ErrPKSync);
			if (!this.HasDir(DBConst.PkHolder.TableName))
			{
				string errMsg = String.Format(CultureStrings.ErrPKSyncTableAbsent, DBConst.PkHolder.TableName);
				Log.Write(errMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errMsg);
			}
			// SyncKeys owns its transaction from begin to commit, so it refuses to run inside a
			// caller's transaction.
			if (this.InTransaction())
			{
				string errorMsg = CultureStrings.ErrPKSyncTransOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			try
			{
				// Serializable keeps the max() reads and key-table updates consistent with each
				// other for the whole pass.
				this.BeginTransaction(System.Data.IsolationLevel.Serializable);
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = "select * from " + DBConst.PkHolder.TableName;
				DataTable dirInfo = new DataTable(DBConst.PkHolder.TableName);
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.FillSchema(dirInfo, SchemaType.Source);
				da.Fill(dirInfo);
				da = null;

				// nothing to do there - no data for PK generation
				if (dirInfo.Rows.Count == 0)
				{
					// The empty-table path still commits, so the transaction opened above is
					// always ended.
					this.EndTransaction(true);
					return;
				}

				foreach (DataRow dr in dirInfo.Rows)
				{
					string tableName = (string)dr[DBConst.PkHolder.pkTableName];
					string fieldName = (string)dr[DBConst.PkHolder.pkFieldName];

					// check if directory absent
					if (!this.HasDir(tableName))
					{
						string errMsg = String.Format(CultureStrings.ErrPKSyncTableAbsent, tableName);
						Log.Write(errMsg, Log.MessageType.WARNING, this);
						continue;
					}

					cmd.CommandText = "select * from " + tableName;
					da = new OracleDataAdapter(cmd);
					System.Data.DataTable ti = new System.Data.DataTable(tableName);
					da.FillSchema(ti, System.Data.SchemaType.Source);
					da = null;

					// if specified column of directory doesn't exist - warning, check next one
					DataColumn colToGen = null;
					foreach (DataColumn ci in ti.Columns)
					{
						// Matching is case-insensitive, because the key table may store the field
						// name in a different case than the table schema.
						if (String.Compare(ci.ColumnName, fieldName, true) == 0)
						{
							colToGen = ci;
							break;
						}
					}
					if (colToGen == null)
					{
						string errMsg = String.Format(CultureStrings.ErrPKSyncColNotFound, tableName, fieldName);
						Log.Write(errMsg, Log.MessageType.WARNING, this);
						continue;
					}

					// if specified column of directory has wrong type - warning, check next
					Type colType = colToGen.DataType;
					if (!IsNumeric(colType))
					{
						string errMsg = String.Format(CultureStrings.ErrPKSyncColTypeInvalid, tableName, fieldName, colType.ToString());
						Log.Write(errMsg, Log.MessageType.WARNING, this);
						continue;
					}
					
					// finally, apply changes
					cmd.CommandText = "select max(" + colToGen.ColumnName + ") from " + tableName;
					object value = cmd.ExecuteScalar();
					long maxValue = 0;
					// max() over an empty table returns DBNull. The holder is then compared
					// against 0.
					if (!(value is DBNull))
						maxValue = Convert.ToInt64(value);
					// The "{1}<{2}" condition means lastPK is only ever raised to the current
					// column maximum, never lowered. Keys already handed out stay reserved even if
					// their rows were deleted.
					cmd.CommandText = String.Format("update {0} set {1}={2} where {3}='{4}' and {5}='{6}' and {1}<{2}", 
						DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK, maxValue,
						DBConst.PkHolder.pkTableName, tableName, DBConst.PkHolder.pkFieldName, fieldName);
					cmd.ExecuteNonQuery();
				}
				this.EndTransaction(true);
			}
			catch (OracleException oraEx)
			{
				// Every failure after BeginTransaction rolls back. EndTransaction also resets the
				// transaction state.
				this.EndTransaction(false);
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				this.EndTransaction(false);
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Returns specified number of free PK(s), using specified table name and PK field.
		/// </summary>
		/// <param name="tableName">Table's name used for PK generation.</param>
		/// <param name="fieldName">Name of PK field.</param>
		/// <param name="count">Number of PK numbers to return.</param>
		/// <returns>Free PK numbers.</returns>
		public int[] ReservePK(string tableName, string fieldName, int count)
		{
			this.CheckAction(CultureStrings.ErrPKReserve);
			if (!this.HasDir(DBConst.PkHolder.TableName))
			{
				string errMsg = String.Format(CultureStrings.ErrPKReserveTableAbsent, DBConst.PkHolder.TableName);
				Log.Write(errMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errMsg);
			}
			// check transaction state
			if (this.InTransaction())
			{
				string errorMsg = CultureStrings.ErrPKReserveTransOpened;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
			// At least one key must be requested. Zero or a negative count would produce an empty
			// or invalid array.
			if (count < 1)
			{
				string errorMsg = CultureStrings.ErrPKReserveNumZerro;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			try
			{
                BeginTransaction();

				// update __PkHolder directory
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				// The increment and the read-back below run in one transaction, so the row stays
				// locked until commit and another caller cannot be handed an overlapping block.
				cmd.CommandText = String.Format("update {0} set {1}={1}+{2} where {3}=:PKTABLE and {4}=:PKFIELD", 
					DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK, count, DBConst.PkHolder.pkTableName, 
					DBConst.PkHolder.pkFieldName);
				// The whole statement is upper-cased, and the key values below are upper-cased
				// too. Both table and field name compare in upper case only.
				cmd.CommandText = cmd.CommandText.ToUpper();
				// A null table or field name is sent as an empty string. That matches no row, and
				// the call ends in the "column not found" error below.
				cmd.Parameters.Add(":PKTABLE", OracleType.VarChar).Value = (tableName == null) ? "" : tableName.ToUpper();
				cmd.Parameters.Add(":PKFIELD", OracleType.VarChar).Value = (fieldName == null) ? "" : fieldName.ToUpper();
				cmd.ExecuteNonQuery();

				// retrieve new values
				cmd.CommandText = String.Format("select * from {0} where {1}=:PKTABLE and {2}=:PKFIELD", 
					DBConst.PkHolder.TableName,
					DBConst.PkHolder.pkTableName, DBConst.PkHolder.pkFieldName);
				cmd.CommandText = cmd.CommandText.ToUpper();

				DataTable pkHolder = new DataTable(DBConst.PkHolder.TableName);
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.Fill(pkHolder);
				da = null;

				// Zero rows means the update above changed nothing, because the table/field pair
				// is not registered in the key table.
				if (pkHolder.Rows.Count == 0)
				{
					string errorMsg = String.Format(CultureStrings.ErrPKReserveColNotFound, tableName, fieldName, 
						DBConst.PkHolder.TableName); 
					Log.Write(errorMsg, Log.MessageType.ERROR, this);
					throw new MPDbException(errorMsg);
				}

				// create and fill output array
				int[] pks = new int[count];
				// retrieve last PK allocated
				DataRow dr = pkHolder.Rows[0];
				// lastPK already holds the value after the increment above, so the reserved block
				// ends at it and starts count-1 below it. For example, with lastPK 100 and count 5
				// the update stores 105, currPk is 105-5+1 = 101, and the result is 101..105.
				int currPk = Convert.ToInt32(dr[DBConst.PkHolder.lastPK]) - count + 1;
				for (int i = 0; i < count; ++i)
				{
					pks[i] = currPk + i;
				}

				this.EndTransaction(true); // commit transaction
				return pks;
			}
			catch (OracleException oraEx)
			{
				this.EndTransaction(false);
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				this.EndTransaction(false);
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Returns free PK, using specified table name and PK field.
		/// </summary>
		/// <param name="tableName">Table's name used for PK generation.</param>
		/// <param name="fieldName">Name of PK field.</param>
		/// <returns>Free PK number</returns>
		public int ReservePK(string tableName, string fieldName)
		{
			int[] freePK = this.ReservePK(tableName, fieldName, 1);
			return freePK[0];
		}

		#endregion IMPBaseKeysHolder

		#region IMPDbCommandExecuter

		#region IMPDbCommandExecuter_AddAndPrepare

		/// <summary>
		/// Adds new, prepared to execute, query to internal cache.
		/// Create must be called only once from stored query to improve the performance.
		/// </summary>
		/// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
		public void AddAndPrepare(PrepQuery prepQuery)
		{
			this.AddAndPrepare(prepQuery, false);
		}

		#endregion IMPDbCommandExecuter_AddAndPrepare

		#region IMPDbCommandExecuter_SetQueryCodePage
		/// <summary>
		/// The code page is ignored by this provider.
		/// </summary>
		public void SetQueryCodePage(DBConst.CodePages codePage)
		{
		}
		#endregion IMPDbCommandExecuter_SetQueryCodePage
		#region IMPDbCommandExecuter_GetScalar

		/// <summary>
		/// Get scalar value from string sql query
		/// </summary>
		/// <param name="query">Text of request</param>
		/// <returns>Scalar value (int, double, string, DateTime etc.)</returns>
		public object GetScalar(string query)
		{
			this.CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = query;
				return (object)cmd.ExecuteScalar();
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Get scalar value from sql query
		/// </summary>
		/// <param name="prepQuery">Prepared query (use CreateQuery method)</param>
		/// <returns>Scalar value (int, double, string, DateTime etc.)</returns>
		[CLSCompliant(false)]
		public object GetScalar(PrepQuery prepQuery)
		{
			OracleCommand cmd = null;

			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				// first time usage
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery);
				}
				cmd = (OracleCommand)this.preparedCmdList[prepQuery];
				// filling parameter
				OracleBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);
				return (object)cmd.ExecuteScalar();
			
			}

			catch (OracleException oraEx)
			{
				string q = OracleBaseHelper.GetQueryForLog(cmd);
				string errorMsg = OracleBaseHelper.FormatError(oraEx, q);
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		#endregion IMPDbCommandExecuter_GetScalar

		#region IMPDbCommandExecuter_GetDir

		/// <summary>
		/// Executes sql statement, returns table
		/// </summary>
		/// <param name="query">sql statement</param>
		/// <returns>Directory, retrieved using ExecuteQuery.</returns>
		DataTable IMPDbCommandExecuter.GetDir(string query)
		{
			this.CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{
				System.Data.DataTable dt = new System.Data.DataTable();
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = query;
				OracleDataAdapter da = new OracleDataAdapter(cmd);
				da.FillSchema(dt, System.Data.SchemaType.Source);
				da.Fill(dt);
				return dt;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Gets a directory as DataTable by ready query
		/// </summary>
		/// <param name="prepQuery">Prepared query class</param>
		/// <param name="needSchema">If true DataTable will filled with schema</param>
		[CLSCompliant(false)]
		public System.Data.DataTable GetDir(PrepQuery prepQuery, bool needSchema)
		{
			IMPDataBase iface = (IMPDataBase)this;
			return iface.GetDir(prepQuery, needSchema);
		}

		/// <summary>
		/// Gets a directory as DataTable by ready query
		/// </summary>
		/// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
		[CLSCompliant(false)]
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
		{
			IMPDataBase iface = (IMPDataBase)this;
			return iface.GetDir(prepQuery, topCount);
		}

		#endregion IMPDbCommandExecuter_GetDir

		#region IMPDbCommandExecuter_ExecuteNonQuery
		/// <summary>
		/// Executes a non-SELECT query. Non-cached statements are prepared, and
		/// cached statements are taken from the query cache, and executed. For
		/// non-cached statements, they are closed after execution, for cached
		/// statements, they are not closed.
		/// </summary>
		/// <param name="query">Text of request</param>
		/// <returns>Number of processed records</returns>
		public int ExecuteNonQuery(string query)
		{
			this.CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{
				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = query;
				return cmd.ExecuteNonQuery();
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx, query);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Executes a non-SELECT query. Non-cached statements are prepared, and
		/// cached statements are taken from the query cache, and executed. For
		/// non-cached statements, they are closed after execution, for cached
		/// statements, they are not closed.
		/// </summary>
		/// <param name="prepQuery">Prepared query (use CreateQuery method)</param>
		/// <returns>Number of processed records</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{
			OracleCommand cmd = null;

			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				// first time usage
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery);
				}
				cmd = (OracleCommand)this.preparedCmdList[prepQuery];
				// filling parameter
				OracleBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);
				return cmd.ExecuteNonQuery();
			}
			catch (OracleException oraEx)
			{
				string q = OracleBaseHelper.GetQueryForLog(cmd);
				string errorMsg = OracleBaseHelper.FormatError(oraEx, q);
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}
		#endregion IMPDbCommandExecuter_ExecuteNonQuery

		#region IMPDbCommandExecuter_Reader

		/// <summary>
		/// Get read stream from sql string request
		/// </summary>
		/// <param name="query">sql request</param>
		/// <returns>ReadStream interface</returns>
		public IMPDataBaseReadStream GetReadStream(string query)
		{
			DataTable schema = null;
			return this.GetReadStream(query, out schema);
		}

		/// <summary>
		/// Get read stream from sql string request
		/// </summary>
		/// <param name="query">query sql request</param>
		/// <param name="tableSchema">out table schema</param>
		/// <returns>ReadStream interface</returns>
		public IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);
			tableSchema = this.baseRS.Open(query, this.dbConnParam, this.cmdDBUserSchema);
			// The object itself is returned as the stream. Reads go through ReadRecords and end
			// with FinishReading on this instance.
			return this;
		}

		/// <summary>
		/// Get read stream from sql request
		/// </summary>
		/// <param name="prepQuery">prepared sql request (use CreateQuery method)</param>
		/// <returns>ReadStream interface</returns>
		[CLSCompliant(false)]
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery)
		{
			DataTable schema = null;
			return this.GetReadStream(prepQuery, out schema);
		}

		/// <summary>
		/// Get read stream from sql request
		/// </summary>
		/// <param name="prepQuery">prepared sql request (use CreateQuery method)</param>
		/// <param name="tableSchema">out table schema</param>
		/// <returns>ReadStream interface</returns>
		[CLSCompliant(false)]
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema)
		{
			// No separate CheckAction is needed here, because OpenReadStream performs it.
			tableSchema = this.OpenReadStream(prepQuery);
			return this;
		}

		#endregion IMPDbCommandExecuter_Reader

		#endregion IMPDbCommandExecuter

		#region IMPDataBaseService

		/// <summary>
		/// Creates database using specified parameters.
		/// </summary>
		/// <param name="param">Creation parameters (depends on RDMS)</param>
		public void CreateDatabase(Hashtable param)
		{
			string err = CultureStrings.ErrCreateDatabaseNotSupported;
			Log.Write(err, Log.MessageType.ERROR, this);
			throw new MPDbException(err);
		}

		/// <summary>
		/// Deletes database using specified parameters.
		/// </summary>
		/// <param name="param">Deletion parameters (depends on RDMS)</param>
		public void DeleteDatabase(Hashtable param)
		{
			string err = CultureStrings.ErrDeleteDatabaseNotSupported;
			Log.Write(err, Log.MessageType.ERROR, this);
			throw new MPDbException(err);
		}

		#endregion IMPDataBaseService

		#region others
		
		/// <summary>
		/// <see cref="IMPDataBase.InTransaction"/>
		/// </summary>
		/// <returns></returns>
		public bool InTransaction()
		{
			return this.dbConnParam.inTransaction;
		}

		#endregion others

		#region internal

		#region IMPDbCommandExecuter_AddAndPrepare

		/// <summary>
		/// Adds new, prepared to execute, query to internal cache.
		/// Create must be called only once from stored query to improve the performance.
		/// </summary>
		/// <param name="prepQuery">Prepared query to be executed (create before by IMpDataBase.Create).</param>
		/// <param name="isSystemDirQuery">true if the dir is system dir (in system schema)</param>
		internal void AddAndPrepare(PrepQuery prepQuery, bool isSystemDirQuery)
		{
			try
			{
				this.CheckAction(CultureStrings.ErrPrepQuery);

				// A query that is already cached is not prepared a second time.
				if (this.preparedCmdList.ContainsKey(prepQuery))
				{
					return;
				}

				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				// The generic parameter prefix is replaced with Oracle's ':' bind marker.
				cmd.CommandText = prepQuery.QueryText.Replace(QueryParam.ParamsPref, ':');
                if (isSystemDirQuery)
                {
                    // Parameter types come from the system or user column dictionary, depending on
                    // where the queried table lives.
                    OracleBaseHelper.FillParameterCollection(cmd.Parameters, prepQuery, this.cmdDBSystemSchema);
                }
                else
                {
                    OracleBaseHelper.FillParameterCollection(cmd.Parameters, prepQuery, this.cmdDBUserSchema);
                }
				// some of RDMSes (e.g. MySQL) do not work, if Prepare() was called without params
				if (cmd.Parameters.Count > 0)
				{
					cmd.Prepare();
				}
				// The cache is keyed by the PrepQuery object. Only the same instance reuses the
				// cached command.
				this.preparedCmdList[prepQuery] = cmd;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
		}

		#endregion IMPDbCommandExecuter_AddAndPrepare
		#region IMPDbCommandExecuter_GetDir

        internal System.Data.DataTable GetDir(PrepQuery prepQuery, bool needSchema, bool isSystemDirQuery)
		{
			OracleCommand cmd = null;
			this.CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				// first time usage
				if (!this.preparedCmdList.ContainsKey(prepQuery))
				{
					this.AddAndPrepare(prepQuery, isSystemDirQuery);
				
				}
				cmd = (OracleCommand)this.preparedCmdList[prepQuery];
				// filling parameter
				OracleBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

				DataTable result = new DataTable();

				if (needSchema)
				{
					// A separate command is used for FillSchema, so the cached prepared command is
					// not changed by the schema read.
					OracleCommand cmdFS = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
					cmdFS.CommandText = cmd.CommandText;
                    if (isSystemDirQuery)
                    {
                        OracleBaseHelper.FillParameterCollection(cmdFS.Parameters, prepQuery, this.cmdDBSystemSchema);
                    }
                    else
                    {
                        OracleBaseHelper.FillParameterCollection(cmdFS.Parameters, prepQuery, this.cmdDBUserSchema);
                    }
					OracleDataAdapter daFS = new OracleDataAdapter(cmdFS);
					daFS.FillSchema(result, System.Data.SchemaType.Source);
				}

				OracleDataAdapter da = new OracleDataAdapter(cmd);
				// Without needSchema, the table gets only the columns that Fill derives from the
				// result, with no keys or lengths.
				da.Fill(result);
				return result;
			}
			catch (OracleException oraEx)
			{
				string q = OracleBaseHelper.GetQueryForLog(cmd);
				string errorMsg = OracleBaseHelper.FormatError(oraEx, q);
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg, oraEx);
			}
			catch (Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}
		#endregion IMPDbCommandExecuter_GetDir


		/// <summary>
		/// Closes any opened read/write streams
		/// </summary>
		private void CloseStreams()
		{
			// Each stream is finished only if it is open, so Close works with either stream in any
			// state.
			if (this.IsReadStreamOpened())
			{
				this.FinishReading();
			}
			if (this.IsWriteStreamOpened())
			{
				this.FinishWriting();
			}
		}

		/// <summary>
		/// Specifies, whether read or write stream was opened.
		/// </summary>
		private bool StreamIOMode
		{
			get {return this.IsReadStreamOpened() || this.IsWriteStreamOpened();}
		}

		/// <summary>
		/// Converts connection params to connection string.
		/// </summary>
		/// <param name="conParam">Connection params.</param>
		/// <param name="usePool">flag indicates, if we need to use connection pool.</param>
		/// <returns>Connection string for ADO.NET cconnection open.</returns>
		private string BuildConnectionString(Hashtable conParam, bool usePool)
		{
			if (conParam.Count == 0)
			{
				string errorMsg = CultureStrings.ErrConnectionParam;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
		
			// A non-empty full connection string in the parameters is used as is. The pool flag
			// and the other keys are ignored then.
			if (conParam.ContainsKey(DBConst.fullConnection))
			{
				string connectionString = (string)conParam[DBConst.fullConnection];
				connectionString = connectionString.Trim();
				if (connectionString.Length > 0)
					return connectionString;
			}

			this.CheckConnParam(conParam);
			// A bool is written as "True" or "False". For example: "Data Source=DB; User ID=U;
			// Password="P";Pooling=True".
			string cs = string.Format("Data Source={0}; User ID={1}; Password=\"{2}\";Pooling={3}", 
				conParam[DBConst.dbName], conParam[DBConst.login], Convert.ToString(conParam[DBConst.psw]).Replace("\"", "\"\""), usePool);

			return cs;
		}


		/// <summary>
		/// Checks connection parameters
		/// </summary>
		/// <param name="conParam">connection params</param>
		private void CheckConnParam(Hashtable conParam)
		{
			// All missing keys are collected first and reported in one error, for example
			// "login;psw;".
			string stringDump = "";
			
			if (!conParam.ContainsKey(DBConst.dbName))
				stringDump += DBConst.dbName + ";";

			if (!conParam.ContainsKey(DBConst.login))
				stringDump += DBConst.login + ";";

			if (!conParam.ContainsKey(DBConst.psw))
				stringDump += DBConst.psw + ";";

			if (stringDump.Length > 0)
			{
				string errorMsg = CultureStrings.ErrConnectionParamMissed + stringDump;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
		}

		/// <summary>
		/// Checks if db is open and there are no stream in open state.
		/// </summary>
		/// <param name="errMsg"></param>
		/// <returns></returns>
		private void CheckAction(string errMsg)
		{
			// check for open state
			if (!this.IsOpened())
			{
				string errorMsg = errMsg + CultureStrings.DBNotOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}

			// check for read stream
			if (this.IsReadStreamOpened())
			{
				string errorMsg = errMsg + CultureStrings.RSAlreadyOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
			
			// check for write stream
			if (this.IsWriteStreamOpened())
			{
				string errorMsg = errMsg + CultureStrings.WSAlreadyOpen;
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
		}

		/// <summary>
		/// Like CheckAction, and the named table or view must also exist.
		/// </summary>
		private void CheckDirAction(string errMsg, string dirName)
		{
			this.CheckAction(errMsg);

			// check for table existence
			if (!this.HasDir(dirName))
			{
				string errorMsg = String.Format(CultureStrings.DirAbsent, errMsg, dirName);
				Log.Write(errorMsg, Log.MessageType.ERROR, this);
				throw new MPDbException(errorMsg);
			}
		}

		/// <summary>
		/// Sets command's transaction to new state
		/// </summary>
		/// <param name="trans">Active transaction</param>
		private void SetCmdTransacion(OracleTransaction trans)
		{
			if (this.cmdSysLog != null)
			{
				this.cmdSysLog.Transaction = trans;
			}

			if (this.cmdHasDir != null)
			{
				this.cmdHasDir.Transaction = trans;
			}

			if (this.cmdDBUserSchema != null)
			{
				this.cmdDBUserSchema.Transaction = trans;
			}

			if (this.cmdDBSystemSchema != null)
			{
				this.cmdDBSystemSchema.Transaction = trans;
			}

			// Prepared commands are cached across transactions, so each one must follow the
			// current transaction.
			foreach (DictionaryEntry de in this.preparedCmdList)
			{
				OracleCommand cmd = (OracleCommand)de.Value;
				cmd.Transaction = trans;
			}
		}

		/// <summary>
		/// Creates command for system log.
		/// </summary>
		/// <returns>OracleCommand, ready to execute log insert</returns>
		private OracleCommand CreateSysLogCmd()
		{
			try
			{
				OracleCommand syslogCmd = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				// The log table's schema is read once, so the parameter sizes match the column
				// lengths.
				syslogCmd.CommandText = "select * from " + SyncConst.SysLog.TableName;
				

				OracleDataAdapter da = new OracleDataAdapter(syslogCmd);
				DataTable dirInfo = new System.Data.DataTable(SyncConst.SysLog.TableName);
				da.FillSchema(dirInfo, System.Data.SchemaType.Source);
				da = null;

				int evMaxLen = dirInfo.Columns[SyncConst.SysLog.EventData].MaxLength;
				int tmMaxLen = dirInfo.Columns[SyncConst.SysLog.EventTime].MaxLength;
				// preparing sql query
				syslogCmd.CommandText = String.Format(
					"insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8},{9}) values({10}.NEXTVAL,:{2},:{3},:{4},:{5},:{6},:{7},0,0)", 
					SyncConst.SysLog.TableName, 
					SyncConst.SysLog.Seq, SyncConst.SysLog.SystemID, SyncConst.SysLog.SAreaID, 
					SyncConst.SysLog.CashierID, SyncConst.SysLog.EventTime,
					SyncConst.SysLog.EventCode, SyncConst.SysLog.EventData, 
					SyncConst.DelFlagField, SyncConst.UpdateNumField, 
					SyncConst.SysLog.SeqGen);

				OracleParameterCollection pCol = syslogCmd.Parameters;
				pCol.Add(":" + SyncConst.SysLog.SystemID,  OracleType.Int32);
				pCol.Add(":" + SyncConst.SysLog.SAreaID,   OracleType.Int32);
				pCol.Add(":" + SyncConst.SysLog.CashierID, OracleType.Int32);
				pCol.Add(":" + SyncConst.SysLog.EventTime, OracleType.VarChar, tmMaxLen);
				pCol.Add(":" + SyncConst.SysLog.EventCode, OracleType.Int32);
				pCol.Add(":" + SyncConst.SysLog.EventData, OracleType.VarChar, evMaxLen);
				syslogCmd.Prepare();
				// end query preparing

				return syslogCmd;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				throw new MPDbException(errorMsg, oraEx);
			}
		}

		/// <summary>
		/// Creates OracleCommand to check if specified table or view is in database.
		/// </summary>
		/// <returns>OracleCommand for HasDir method performance.</returns>
		private OracleCommand CreateHasDirCmd()
		{
			try
			{
				OracleCommand hdCommand = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				// The dictionary is queried only to learn the length of table_name, which sizes
				// the bind parameter.
				hdCommand.CommandText = "select table_name from user_tables";
				OracleDataAdapter da = new OracleDataAdapter(hdCommand);
				DataTable dirInfo = new System.Data.DataTable(SyncConst.SysLog.TableName);
				da.FillSchema(dirInfo, System.Data.SchemaType.Source);
				da = null;

				int fnMaxLen = dirInfo.Columns["TABLE_NAME"].MaxLength;
				// preparing sql query
				hdCommand.CommandText = 
					"select table_name from user_tables where table_name=:TABLE_NAME " + 
					"union select view_name as table_name from user_views where view_name=:TABLE_NAME";

				// The statement is upper-cased so the bind name matches the ":TABLE_NAME"
				// parameter added below.
				hdCommand.CommandText = hdCommand.CommandText.ToUpper();
				OracleParameterCollection pCol = hdCommand.Parameters;
				pCol.Add(":TABLE_NAME",  OracleType.VarChar, fnMaxLen);
				hdCommand.Prepare();
				// end query preparing

				return hdCommand;
			}
			catch (OracleException oraEx)
			{
				string errorMsg = OracleBaseHelper.FormatError(oraEx);
				Log.Write(oraEx, this);
				throw new MPDbException(errorMsg, oraEx);
			}
		}

        /// <summary>
        /// Creates OracleCommand to fetch column information of specified table (user or system schema).
        /// </summary>
        /// <returns>OracleCommand for table schema retrieval.</returns>
        private OracleCommand CreateDBSchemaCmd(bool isSystemSchema)
        {
            try
            {
                OracleCommand dbsCommand = OracleBaseHelper.CreateNewCommand(this.dbConnParam);

                if (isSystemSchema)
                {
                    // The system variant reads all_tab_columns, which includes tables of other
                    // schemas that can be accessed. The user variant sees only the user's own
                    // tables.
                    dbsCommand.CommandText = "select table_name from all_tab_columns";
                }
                else
                {
                    dbsCommand.CommandText = "select table_name from user_tab_columns";
                }

                OracleDataAdapter da = new OracleDataAdapter(dbsCommand);
                DataTable dirInfo = new System.Data.DataTable(SyncConst.SysLog.TableName);
                da.FillSchema(dirInfo, System.Data.SchemaType.Source);
                da = null;

                int fnMaxLen = dirInfo.Columns["TABLE_NAME"].MaxLength;
                // preparing sql query
                if (isSystemSchema)
                {
                    // "order by column_id" keeps the columns in table order. Callers rely on this
                    // to index type information by column ordinal.
                    dbsCommand.CommandText = "select * from all_tab_columns where table_name=:TABLE_NAME order by column_id";
                }
                else
                {
                    dbsCommand.CommandText = "select * from user_tab_columns where table_name=:TABLE_NAME order by column_id";
                }
                dbsCommand.CommandText = dbsCommand.CommandText.ToUpper();
                OracleParameterCollection pCol = dbsCommand.Parameters;
                pCol.Add(":TABLE_NAME",  OracleType.VarChar, fnMaxLen);
                dbsCommand.Prepare();
                // end query preparing

                return dbsCommand;
            }
            catch (OracleException oraEx)
            {
                string errorMsg = OracleBaseHelper.FormatError(oraEx);
                Log.Write(oraEx, this);
                throw new MPDbException(errorMsg, oraEx);
            }
        }

        /// <summary>
        /// Only the references are dropped. A new Open rebuilds all four commands.
        /// </summary>
        private void ClearSysCommands()
        {
            this.cmdSysLog			= null;
            this.cmdHasDir			= null;
            this.cmdDBUserSchema	= null;
            this.cmdDBSystemSchema	= null;
        }

        private void ClearCommands()
        {
            ClearSysCommands();
            // Prepared commands belong to the old connection. Clearing the cache forces them to be
            // prepared again after the next Open.
            this.preparedCmdList.Clear();
        }

		#endregion internal
	}
}
