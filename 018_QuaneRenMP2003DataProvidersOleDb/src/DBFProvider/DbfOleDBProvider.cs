using System;
using System.IO;
using System.Text;
using System.Data;
using System.Data.OleDb;
using System.Collections;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders.OleDbProviders;
using CodePages = QuaneRen.MP2003.Globals.DBConst.CodePages;

namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider
{
	/// <summary>
	/// dBASE IV database provider working over OLE DB.
	/// </summary>
	public class DbfOleDBProvider : RDMSCommon,
									IMPDataBase,
									IMPDataBaseReadStream, 
									ITableReadStream,
									ITableReader,
									IMPDataBaseWriteStream,
									ITableWriteStream,
									IMPBaseKeysHolder,
									IMPDbCommandExecuter,
									IMPDataBaseService	
	{	
		private ConnectionParam dbConnParam;
		/// <summary>
		/// Separates the names of missing connection parameters in the error message.
		/// </summary>
		private	const string fldDelim = ";";

		private DataBaseReadStream baseRS;
		private DataBaseWriteStream baseWS;
		private string basePath = "";
		private const string dbfExtension = ".dbf";

		private Hashtable dbParam;

		// Exception handling for code pages:
		// hashtable will be of <string tablename.uppercase , DBConst.CodePages CodePage> pairs.
		private CodePages executerCodePage = CodePages.Windows; // code page to operate with from executer code
		private CodePages defaultCodePage = CodePages.Windows; // the code page to operate with
		private Hashtable cpTables = new Hashtable();

		# region Standard functions
				
		// Control members
		/// <summary>
		/// Constructor without overrides.
		/// </summary>
		public DbfOleDBProvider()
		{			
			dbConnParam.inTransaction = false;
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;			
			
			// Timeout default is 60. It can be changed only through SetTimeout while no stream is
			// open.
			dbConnParam.dbTimeout = 60;
			
			baseRS = new DataBaseReadStream();
			baseWS = new DataBaseWriteStream();
		}
		
		/// <summary>
		/// Opens database connection and actually prepares provider for work; also defines if to use pool and syslog table.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		public void Open(Hashtable conParam)
		{
			Open(conParam, true);
		}

		/// <summary>
		/// Opens database connection and actually prepares provider for work; also defines if to use pool and syslog table.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		/// <param name="usePool">Must be <c>true</c> if to use pooled connection, <c>false</c> otherwise.</param>
		public void Open(Hashtable conParam, bool usePool)
		{
			Open(conParam, usePool, true);
		}
		
		/// <summary>
		/// Opens database connection and actually prepares provider for work; also defines if to use pool and syslog table.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		/// <param name="usePool">Must be <c>true</c> if to use pooled connection, <c>false</c> otherwise.</param>
		/// <param name="useSysLog">Must be <c>true</c> if to log all actions in system log table, <c>false</c> otherwise.</param>
		public void Open(Hashtable conParam, bool usePool, bool useSysLog)
		{
			if(this.IsOpened())
			{
				string erMsg = CultureStrings.ErrAlreadyConnected;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}

			try
			{
				string connString = this.BuildConnectionString(conParam);
				// Code pages are read before the connection opens, so a bad value fails before any
				// connection exists.
				cpTables = this.GetTablesCodePage(conParam);
				if(conParam.ContainsKey(DBConst.dbCodePage))
				{
					// The code page is parsed by name, ignoring case. An unknown name throws and
					// is caught below, where the connection is reset.
					defaultCodePage = (CodePages) System.Enum.Parse(typeof(CodePages), Convert.ToString(conParam[DBConst.dbCodePage]), true);
				}
				else
				{
					defaultCodePage = CodePages.Windows;
				}

				dbConnParam.inTransaction = false;
				dbConnParam.dbConn = new OleDbConnection(connString);
				dbConnParam.dbConn.Open();
				if (basePath.Length == 0 && dbConnParam.dbConn.DataSource != null)
				{
					basePath = dbConnParam.dbConn.DataSource.Trim();
				}

				// The parameters are copied only after a successful open, so a failed open never
				// leaves them set.
				this.dbParam = RDMSCommon.CopyParam(conParam);
			}
			catch(OleDbException oleDBExc)
			{
				// A connection that opened before a later step failed is closed, so the provider
				// returns to the not-opened state.
				if (IsOpened())
				{
					dbConnParam.dbConn.Close();
				}				
				dbConnParam.dbConn = null;

				string erMsg = DbfOleDBHelper.FormatError(oleDBExc);
				Log.Write(oleDBExc, this);
				throw new MPDbException(erMsg, oleDBExc);
			}
			catch(Exception exc)
			{
				if (IsOpened())
				{
					dbConnParam.dbConn.Close();
				}

				dbConnParam.dbConn = null;		
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Closes database connection and clears up all resources.
		/// </summary>
		public void Close()
		{
			try
			{
				if (this.IsOpened())
				{		
					// Streams are closed first, then any open transaction is rolled back, and only
					// then is the connection closed.
					this.CloseStreams();
					if (this.InTransaction())
					{
						this.EndTransaction(false);
					}

					dbConnParam.dbConn.Close();
				}	
			}
			catch(OleDbException oleDB)
			{				
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);
			}
			finally
			{
				// These run even when closing fails, leaving fresh, closed streams and no
				// connection.
				dbConnParam.dbConn = null;		
				this.baseRS = new DataBaseReadStream();
				this.baseWS = new DataBaseWriteStream();
				this.dbParam = null;
			}
		}
		
		/// <summary>
		/// Returns database connection parameters.
		/// </summary>
		public Hashtable DBParam 
		{
			get 
			{
				return this.dbParam;
			}
		}
		
		/// <summary>
		/// Starts database transaction.
		/// </summary>
		public void BeginTransaction()
		{
			this.BeginTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// Starts database transaction with preferred isolation level.
		/// </summary>
		/// <param name="isolationLevel">Isolation level.</param>
		public void BeginTransaction(IsolationLevel isolationLevel)
		{
			if (!IsOpened())
			{
				string erMsg = CultureStrings.ErrTransDBNotOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}

			if (InTransaction())
			{
				string erMsg = CultureStrings.ErrTransAlreadyOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			// A read stream opened with MarkRecordsAsRead does not block a transaction. Lines
			// 819-821 then hand the new transaction over to that stream.
			if (IsReadStreamOpened() && !baseRS.MarkRecordsAsRead)
			{
				string erMsg = CultureStrings.ErrTransRSOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			if (IsWriteStreamOpened())
			{
				string erMsg = CultureStrings.ErrTransWSOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			try
			{
				dbConnParam.dbTrans = dbConnParam.dbConn.BeginTransaction(isolationLevel);
				dbConnParam.inTransaction = true;
				
				if (baseRS.IsOpened() && baseRS.MarkRecordsAsRead)
				{
					// ConnectionParam is a struct, because the constructor sets its fields without
					// creating it, so the stream holds its own copy. Without this refresh, the
					// stream's copy would still lack the transaction just begun.
					baseRS.SetConnectionParam(dbConnParam);
				}
			}
			catch(OleDbException exc)
			{
				dbConnParam.dbTrans = null;
				string erMsg = DbfOleDBHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(erMsg, exc);
			}
		}
		
		/// <summary>
		/// Completes transaction with commit or rollback.
		/// </summary>
		/// <param name="commitTrans">defines if to commit database transaction, <c>false</c> otherwise.</param>
		public void EndTransaction(bool commitTrans)
		{
			try
			{
				// Rolling back with no open transaction is a silent no-op. Cleanup paths can
				// therefore call EndTransaction(false) without checking first. Committing with no
				// transaction throws instead.
				if (!InTransaction() && !commitTrans)
				{
					return;
				}

				if (!InTransaction() & commitTrans)
				{
					string erMsg = CultureStrings.ErrCommit;
					Log.Write(erMsg, Log.MessageType.Error, this);
					throw new MPDbException(erMsg);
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
			catch(OleDbException exc)
			{                
				string erMsg = DbfOleDBHelper.FormatError(exc);
				Log.Write(exc, this);
				throw new MPDbException(erMsg, exc);
			}
			finally
			{
				// The transaction state is cleared even when Commit or Rollback throws, so the
				// provider never stays flagged as being in a transaction.
				dbConnParam.inTransaction = false;
				dbConnParam.dbTrans = null;
			}
		}

		// DB actions
		/// <summary>
		/// Updates database table with the data in a DataTable passed.
		/// </summary>
		/// <param name="tableSource">DataTable to use as a data source.</param>
		/// <returns>Number of records actaully inserted/updated.</returns>
		public int UpdateDir(DataTable tableSource)
		{
			bool markRecordsAsRead = false;
			int changedRecords = 0;

			this.CheckAction(CultureStrings.ErrDirUpdate + tableSource.TableName);

			try
			{
				if (!this.HasDir(tableSource.TableName))
				{
					this.CreateDir(tableSource);
				}

				// Here markRecordsAsRead only means this call opened the transaction itself. Only
				// then does it commit or roll back. A transaction opened by the caller is left for
				// the caller to end.
				if (!InTransaction())
				{
					BeginTransaction();
					markRecordsAsRead = true;
				}

				// Clone copies columns and constraints but no rows, which gives the write stream
				// an empty schema.
				DataTable schemaCopy = tableSource.Clone();

				this.OpenWriteStream(schemaCopy);				
				changedRecords = this.WriteRecords(tableSource);
				this.FinishWriting();

				if (markRecordsAsRead)
				{
					this.EndTransaction(true);
				}
			}
			catch(OleDbException oleDB)
			{
				if (markRecordsAsRead)
				{
					this.EndTransaction(false);
				}
				if (this.IsWriteStreamOpened())
				{
					this.baseWS.Close();
				}
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);
			}
			catch(Exception exc)
			{
				if (markRecordsAsRead)
				{
					this.EndTransaction(false);
				}

				// The write stream is closed on this path so that later calls are not rejected by
				// CheckAction's open-stream check.
				if (this.IsWriteStreamOpened())
				{
					this.baseWS.Close();
				}

				Log.Write(exc, this);
				throw;
			}			
			return changedRecords;
		}

		/// <summary>
		/// Updates database table with the data in a DataTable passed.Returns number of records actually inserted or updated.
		/// </summary>
		/// <param name="tableSource">DataTable to use as a data source.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <returns>Number of records actaully inserted/updated.</returns>
		public int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			return this.UpdateDir(tableSource);
		}
		
		/// <summary>
		/// Returns database table schema.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns>Requested table schema.</returns>
		public DataTable GetDirSchema(string dirName)
		{
			CheckDirAction(CultureStrings.ErrSchemaRetrieve + dirName, dirName);
			try
			{
				DataTable schemaTable = new DataTable(dirName);
							
				OleDbCommand selCommand = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				selCommand.CommandText = "select * from " + dirName;

				OleDbDataAdapter schemaAdapter = new OleDbDataAdapter(selCommand);
				schemaAdapter.FillSchema(schemaTable, SchemaType.Source);

				return schemaTable;
			}
			catch(OleDbException oleDB)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);	
			}
		}
		
		/// <summary>
		/// Returns database table data.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns>Requested table.</returns>
		public DataTable GetDir(string dirName)
		{			
			return GetDir(dirName, "", "", "", false);
		}
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		public DataTable GetDir(string dirName, int topCount)
		{			
			if (topCount > 0)
			{
				OpenReadStream(dirName, "", "", "", false);
				try
				{
					bool isEof;
					return(ReadRecords(topCount, out isEof));
				}
				finally
				{
					FinishReading();
				}
			}
			return GetDir(dirName, "", "", "", false);
		}

		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
		{
			// The read stream exists only for this call and is closed in finally even when reading
			// throws.
			OpenReadStream(prepQuery);
			try
			{
				bool isEof;
				return(ReadRecords(topCount, out isEof));
			}
			finally
			{
				FinishReading();
			}
		}
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="needSchema">Flag, defines if schema is needed.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
		{
			return ((IMPDataBase) this).GetDir(prepQuery, topCount);
		}
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <param name="condWhere">Where clause to be used.</param>
		/// <param name="condOrder">Order by clause to use.</param>
		/// <returns>Requested table subset.</returns>
		public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
		{
			return GetDir(dirName, condWhere, condOrder, "", false);
		}
				
		/// <summary>
		/// Returns database table satisfying given conditions.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <param name="saleAreaID">SaleArea ID.</param>
		/// <param name="markRecordsAsRead">Flag indicating if the records are to be marked as distributed or not.</param>
		/// <returns>Requested database table.</returns>
        public DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			bool markRec = false;			
			CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);
			try
			{
				string strQuery = DbfOleDBHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);
				// For tables in the Windows code page, the query text is converted to the DOS code
				// page before it is sent. The filled rows are converted back at line 1091.
				if (GetDBTableCodePage(dirName) == CodePages.Windows)
				{
					strQuery = DbfOleDBHelper.ConvertCodePage(strQuery, CodePages.Windows, CodePages.Ascii);
				}

				// A transaction is opened only when records must be marked and the caller has not
				// opened one. Selecting and marking then happen inside a single transaction.
				if (!InTransaction() & markRecordsAsRead)
				{
					this.BeginTransaction();
					markRec = true;
				}

				DataTable schemaTable = new DataTable(dirName);
				
				OleDbCommand selCommand = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				selCommand.CommandText = strQuery;

				OleDbDataAdapter schemaAdapter = new OleDbDataAdapter(selCommand);
				schemaAdapter.FillSchema(schemaTable, SchemaType.Source);				
				schemaAdapter.Fill(schemaTable);

				// Marking is skipped for tables that have no update-number column, even when it
				// was requested.
				if (markRecordsAsRead && DbfOleDBHelper.HasUpdateNum(dirName, dbConnParam))
				{
					DbfOleDBHelper.MarkRecordsAsRead(schemaTable, dbConnParam);
				}

				if (markRec)
				{
					// The commit comes before the code page conversion. The conversion works only
					// on the in-memory table and does not touch the database.
					this.EndTransaction(true);
				}
						
				if (GetDBTableCodePage(dirName) == CodePages.Windows)
				{
					schemaTable = DbfOleDBHelper.ConvertCodePage(schemaTable, CodePages.Ascii, CodePages.Windows);
				}
				return schemaTable;
			}
			catch(OleDbException ole_exc)
			{
				if (markRec)
				{
					this.EndTransaction(false);
				}
				string erMsg = DbfOleDBHelper.FormatError(ole_exc);
				Log.Write(ole_exc, this);
				throw new MPDbException(erMsg, ole_exc);
				
			}
			catch(Exception exc)
			{
				if (markRec)
				{
					this.EndTransaction(false);
				}
				
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Returns database table satisfying given conditions.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="needSchema">Flag indicating if the schema is needed.</param>
		/// <returns>Requested database table.</returns>
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			OleDbCommand cmd = null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				cmd = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = DbfOleDBHelper.ParseQuery(prepQuery);

				DataTable schemaTable = new DataTable();
				OleDbDataAdapter schemaAdapter = new OleDbDataAdapter(cmd);

				if (needSchema)
				{
					schemaAdapter.FillSchema(schemaTable, SchemaType.Source);
				}

				schemaAdapter.Fill(schemaTable);
				return schemaTable;
			}
			catch(OleDbException exc)
			{
				// cmd is assigned before anything here can throw an OleDbException, so it is not
				// null at this point.
				string erMsg = DbfOleDBHelper.FormatError(exc, cmd.CommandText);
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg, exc);
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}

		/// <summary>
		/// Modifies database records that satisfy specified conditions.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="dirFields">Collection of dirFields names & new values to modify with.</param>
		/// <param name="cond">Where clause.</param>
		/// <returns>Number of records actually modified.</returns>
        public int ModifyDir(string dirName, Hashtable dirFields, string cond)
		{
			OleDbCommand comm = null;
			CheckDirAction(CultureStrings.ErrDirUpdate + dirName, dirName);
            try
			{			
				cond = cond.Trim();

				StringBuilder strQuery = new StringBuilder("update " + dirName + " SET ");
				// An empty field collection throws, because "update T SET " followed by nothing is
				// not valid SQL.
				if (dirFields.Count == 0)
				{
					throw new MPDbException(string.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName));
				}
				
				short counter = 1;
				foreach (DictionaryEntry de in dirFields)
				{
					string fieldName = (string) de.Key;
					string fieldValue = (string) de.Value;
					
					fieldName.Trim();
					if (fieldName.Length == 0)
					{
						string erMsg = string.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);
						Log.Write(erMsg, Log.MessageType.Error, this);
						throw new MPDbException(erMsg);
					}
					
					fieldValue = DbfOleDBHelper.NormalizeValue(fieldValue);
					strQuery.Append(fieldName + "=" + fieldValue);
					// A comma goes after every pair except the last. Example: three fields give
					// "a=1,b=2,c=3".
					if (counter < dirFields.Count)
					{
						strQuery.Append(",");
					}
					counter++;
				}		

				// An empty condition updates every row in the table.
				if (cond.Length > 0)
				{
					strQuery.Append(" where " + cond);
				}
				
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = strQuery.ToString();
				// The whole statement is converted, field values included, because the table's
				// text is stored in the DOS code page.
				if (this.GetDBTableCodePage(dirName) == CodePages.Windows)
				{
					comm.CommandText = DbfOleDBHelper.ConvertCodePage(comm.CommandText, CodePages.Windows, CodePages.Ascii);
				}
				return (comm.ExecuteNonQuery());
			}
			catch(OleDbException oleDBExc)
			{
				string commText = "";
				if (comm != null)
				{
					commText = "SQL Query=\"" + comm.CommandText + "\"";
				}

				commText = DbfOleDBHelper.FormatError(oleDBExc, commText);
				Log.Write(commText, Log.MessageType.Error, this);
				throw new MPDbException(commText, oleDBExc);
			}
		}

		/// <summary>
		/// Checks if a database table exists.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns><c>true</c> if exists, <c>false</c> otherwise.</returns>
		public bool HasDir(string dirName)
		{
			try 
			{
				if (dirName.Length == 0)
				{
					return false;
				}

				// A separator is added only when basePath does not already end with one. Example:
				// "C:\data" and "GOODS" give "C:\data\GOODS.dbf".
				if (basePath.Length > 0 && basePath[basePath.Length-1] != Path.DirectorySeparatorChar)
				{
					char chDS = Path.DirectorySeparatorChar;
					dirName = chDS + dirName + dbfExtension;
				}
				else
				{
					dirName = dirName + dbfExtension;
				}

				// Existence is judged only by the file on disk, not through OLE DB.
				return File.Exists(basePath + dirName);
			}
			catch(OleDbException oleDB)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);	
			}
		}

		/// <summary>
		/// Clears database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="deleteAll">Defines whether to delete the table file completely or just the records marked as deleted.</param>
		/// <returns>Number of records actually deleted.</returns>
		public int ClearDir(string dirName, bool deleteAll)
		{
			OleDbCommand comm = null;			
			CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);
			try
			{
				int deleted = 0;
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);

				if (deleteAll)
				{
					string fname = this.basePath;
					if (fname[basePath.Length-1] != Path.DirectorySeparatorChar)
					{
						fname += System.IO.Path.DirectorySeparatorChar.ToString();
					}
					// Example: basePath "C:\data" and dirName "GOODS" give "C:\data\GOODS.dbf".
					fname += dirName + dbfExtension;

					if (File.Exists(fname))
					{
						// deleteAll removes the whole .dbf file, not its rows, and leaves deleted
						// at 0.
						File.Delete(fname);
					}
				}
				else
				{
					if (DbfOleDBHelper.HasDelFlag(dirName, dbConnParam))
					{
						// Without deleteAll, only rows flagged DELFLAG=1 are removed. A table with
						// no DELFLAG column returns 0.
						comm.CommandText = "delete from " + dirName + " where DELFLAG=1";
						deleted = comm.ExecuteNonQuery();
					}
				}
				return deleted;
			}
			catch(OleDbException oleDB)
			{
				string commText = "";
				if (comm != null)
				{
					commText = "SQL Query=\"" + comm.CommandText + "\"";
				}

				commText = DbfOleDBHelper.FormatError(oleDB, commText);
				Log.Write(commText, Log.MessageType.Error, this);
				throw new MPDbException(commText, oleDB);
			}
		}

		/// <summary>
		/// Clears database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <returns>Number of records actually deleted.</returns>
		public int ClearDir(string dirName, string condWhere)
		{
			OleDbCommand comm = null;			
			CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);
			try
			{
				int deleted = 0;
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);

				// An empty or blank condition deletes every row in the table.
				if (condWhere.Trim().Length == 0)
				{
					comm.CommandText = "delete from " + dirName;
                    deleted = comm.ExecuteNonQuery();
				}
				else
				{					
					comm.CommandText = "delete from " + dirName + " where " + condWhere;
                    deleted = comm.ExecuteNonQuery();
				}
				return deleted;
			}
			catch(OleDbException oleDB)
			{
				string commText = "";
				if (comm != null)
				{
					commText = "SQL Query=\"" + comm.CommandText + "\"";
				}

				commText = DbfOleDBHelper.FormatError(oleDB, commText);
				Log.Write(commText, Log.MessageType.Error, this);
				throw new MPDbException(commText, oleDB);
			}
		}
		
		/// <summary>
		/// Clears database table records compared to passed table.
		/// </summary>
		/// <param name="dirToDel">Values to delete list.</param>
		/// <param name="delMarked">Defines if to delete marked records.</param>
		/// <returns>Number of records actually deleted.</returns>
		public int ClearDir(DataTable dirToDel, bool delMarked)
		{
			OleDbCommand comm = null;			
			int deleted = 0;
			CheckDirAction(CultureStrings.ErrRecordsDel + dirToDel.TableName, dirToDel.TableName);
			
			try
			{
				// An empty table returns 0 before the primary key check, so a table without a key
				// is accepted when it has no rows.
				if (dirToDel.Rows.Count == 0)
				{
					return 0;
				}
				   
				if (dirToDel.PrimaryKey.Length == 0)
				{
					string erMsg = CultureStrings.ErrRecordsDel + dirToDel.TableName + CultureStrings.ErrPKAbsent;
					Log.Write(erMsg, Log.MessageType.Error, this);
					throw new MPDbException(erMsg);
				}
				
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				DataColumn [] pk = dirToDel.PrimaryKey;
				CodePages cp = this.GetDBTableCodePage(dirToDel.TableName);
				
				foreach(DataRow dr in dirToDel.Rows)
				{
					// With delMarked false every row is deleted by key. With delMarked true only
					// rows in the Deleted state are deleted.
					if (!delMarked || dr.RowState == DataRowState.Deleted)
					{
						StringBuilder strQuery = new StringBuilder("delete from  " + dirToDel.TableName + " where ");
						
						for(int j = 0; j < pk.Length; j++)
						{
							if (j > 0)
							{
								strQuery.Append(" and ");
							}
						
							object value = null;
							if (dr.RowState == DataRowState.Deleted)
							{				
								// A Deleted row has no current version to read, so the key is
								// taken from its Original version.
								value = dr[pk[j].ColumnName, DataRowVersion.Original];	
							}
							else
							{
								value = dr[pk[j].ColumnName];		
							}
						
							if (value is String)
							{
								// Key strings for Windows-code-page tables are converted the same
								// way as query text, so they match the stored bytes.
								if (cp == CodePages.Windows)
								{
									value = DbfOleDBHelper.ConvertCodePage((string) value, CodePages.Windows, CodePages.Ascii);
								}

								strQuery.Append(string.Format("='{0}'", DbfOleDBHelper.NormalizeString((string) value)));
							}
							else
							if (value is float || value is double || value is decimal)
							{
								string strVal = Convert.ToString(value);
								// Convert.ToString follows the current culture, which may use a
								// comma as the decimal separator. SQL needs a dot, so 12,5 becomes
								// 12.5.
								strVal = strVal.Replace(',', '.');

								strQuery.Append("=" + strVal);
							}
							else
							{
								strQuery.Append("=" + Convert.ToString(value));
							}
						}
					
						comm.CommandText = strQuery.ToString();
						// One delete statement is run per row. The total is the sum of the rows
						// each statement affected.
						deleted += comm.ExecuteNonQuery();
					}
				}
				return deleted;
			}
			catch(OleDbException oleDB)
			{
				string erMsg = "";
				if (comm != null)
				{
					erMsg = DbfOleDBHelper.FormatError(oleDB, comm.CommandText);
				}
				else
				{
					erMsg = DbfOleDBHelper.FormatError(oleDB);
				}
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg, oleDB);
			}
		}
				
		// Info functions		
		/// <summary>
		/// Determines whether transaction is currently opened.
		/// </summary>
		/// <returns><c>true</c> if currently in transaction, <c>false</c> otherwise.</returns>
		public bool InTransaction()
		{
			return dbConnParam.inTransaction;
		}
		
		/// <summary>
		/// Determines whether database provider supports stream I/O.
		/// </summary>
		/// <returns><c>true</c> if provider currently supports stream I/O, <c>false</c> otherwise.</returns>
		public bool SupportsStreamIO()
		{
			return true;
		}
				
		/// <summary>
		/// Determines whether database connection is open.
		/// </summary>
		/// <returns><c>true</c> if connection is open, <c>false</c> otherwise.</returns>
		public bool IsOpened()
		{
			return (dbConnParam.dbConn != null && dbConnParam.dbConn.State == ConnectionState.Open);
		}
		
		/// <summary>
		/// Returns database driver version.
		/// </summary>
		/// <returns>String representation of database driver version.</returns>
		public string GetRDMSVersion()
		{
			try
			{
				if (!this.IsOpened())
				{
					string erMsg = CultureStrings.ErrDBVersion;
					Log.Write(erMsg, Log.MessageType.Error, this);                    
					throw new MPDbException(erMsg);
				}
			
				return dbConnParam.dbConn.ServerVersion;
			}
			catch(OleDbException oleDB)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);	
			}
		}
		
		/// <summary>
		/// Returns database driver name.
		/// </summary>
		/// <returns>String representation of database driver name.</returns>
		public string GetRDMSName()
		{
			return "DBF dBASE IV";
		}		
		
		/// <summary>
		/// Sets operations timeout.
		/// </summary>
		/// <param name="timeout">Operations timeout to be used.</param>
		public void SetTimeout(int timeout)
		{
			// Zero is accepted; only negative values are rejected.
			if(timeout < 0)
			{
				string erMsg = string.Format(CultureStrings.ErrQueryTimeoutInvalid, timeout);
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			if (this.IsReadStreamOpened())
			{
				string erMsg = CultureStrings.ErrQueryTimeoutRSOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			if (this.IsWriteStreamOpened())
			{
				string erMsg = CultureStrings.ErrQueryTimeoutWSOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			// This changes only the provider's copy of the connection parameters. Any stream
			// already open keeps the timeout it was given, which is why the checks above refuse
			// the change while a stream is open.
			dbConnParam.dbTimeout = timeout;			
		}

		/// <summary>
		/// Returns operations timeout to be currently used.
		/// </summary>
		/// <returns>Operations timeout.</returns>
		public int GetTimeout()
		{
			return dbConnParam.dbTimeout;
		}
		
		/// <summary>
		/// Returns database type.
		/// </summary>
		/// <returns>Database type.</returns>
		public DBType GetEngineType()
		{
			return DBType.DBF;
		}

		// Logging	
		/// <summary>
		/// Saves the table for validation purposes.
		/// </summary>
		/// <param name="systemID">System ID to write in a field of the table.</param>
		/// <param name="sAreaID">Sales Area ID to write in the corresponding field of the table.</param>
		/// <param name="cashierID">Cashier ID  to write in the corresponding field of the table.</param>
		/// <param name="eventCode">Event code to write in the corresponding field of the table. The type of event the record saves information about.</param>
		/// <param name="eventData">Event description to write in the corresponding field of the table.</param>
		public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData)
		{
			string erMsg = string.Format(CultureStrings.SysLogNotSupported, SyncConst.SysLog.TableName);
			throw new MPDbException(erMsg);
		}
		
		/// <summary>
		/// Saves the information about the database state of a certain Sales Area.
		/// </summary>
		/// <param name="systemID">System ID to write in a field of the table.</param>
		/// <param name="eventCode">Event code to write in the corresponding field of the table. The type of event the record saves information about.</param>
		/// <param name="eventData">Event description to write in the corresponding field of the table.</param>
		public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
		{
			string erMsg = string.Format(CultureStrings.SysLogNotSupported, SyncConst.DataSyncLog.TableName);
			throw new MPDbException(erMsg);
		}
		
		// Schema
		/// <summary>
		/// Creates new schema provider instance.
		/// </summary>
		/// <returns>Schema provider instance.</returns>
		public ISchemaProvider CreateSchemaProvider()
		{
			//not supported
			return null;
		}
		
		// Read stream members
		
		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <param name="saleAreaID">SaleArea ID.</param>
		/// <param name="markRecordsAsRead">Marks records as read or not.</param>
		/// <returns>DataTable of read stream schema.</returns>
		public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			CheckDirAction(CultureStrings.ErrOpenRSForDir + dirName, dirName);
			// Only the where clause is converted here. The stream is given the table's code page
			// so it can convert the rows it reads.
			if (this.GetDBTableCodePage(dirName) == CodePages.Windows)
			{
				condWhere = DbfOleDBHelper.ConvertCodePage(condWhere, CodePages.Windows, CodePages.Ascii);
			}
			return(baseRS.Open(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead, dbConnParam, this.GetDBTableCodePage(dirName)));
		}

		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <returns>DataTable of read stream schema.</returns>
		public DataTable OpenReadStream(PrepQuery prepQuery)
		{
			CheckAction(CultureStrings.ErrOpenRS);
			string strQuery = DbfOleDBHelper.ParseQuery(prepQuery);
			
			// Queries not tied to one table use the code page set through SetQueryCodePage, not
			// the per-table setting.
			if(this.executerCodePage == CodePages.Windows)
			{
				strQuery = DbfOleDBHelper.ConvertCodePage(strQuery, CodePages.Windows, CodePages.Ascii);
			}
			
			return(baseRS.Open(strQuery, dbConnParam, this.executerCodePage));
		}
		
		/// <summary>
		/// Opens read stream based on given query.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		public void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);
			string strQuery = DbfOleDBHelper.ParseQuery(prepQuery);
			
			if(this.executerCodePage == CodePages.Windows)
			{
				strQuery = DbfOleDBHelper.ConvertCodePage(strQuery, CodePages.Windows, CodePages.Ascii);
			}
			
			baseRS.Open(strQuery, dbConnParam, this.executerCodePage, tableSchema);
		}

		/// <summary>
		/// Closes database table read stream.
		/// </summary>
		public void FinishReading()
		{
			baseRS.Close();
		}
		
		/// <summary>
		/// Returns DataTable with maxRecCount of records read from table.
		/// </summary>
		/// <param name="maxRecCount">Maximum rows count to be read.</param>
		/// <param name="isEof">End of file flag of the read stream.</param>
		/// <returns>DataTable filled with resulting rows.</returns>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			DataTable tab;
			if (!this.IsReadStreamOpened())
			{
				string erMsg = CultureStrings.ErrRSNotOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
		
			tab = baseRS.ReadRecords(maxRecCount, out isEof);
			return tab;
		}
		
		/// <summary>
		/// Checks if reading stream mode is currently turned on.
		/// </summary>
		/// <returns><c>true</c> if reading stream mode is on, <c>false</c> otherwise.</returns>
		public bool IsReadStreamOpened()
		{
			return baseRS.IsOpened();
		}
		
		// Write stream members

		/// <summary>
		/// Closes database table write stream.
		/// </summary>
		public void FinishWriting()
		{
			baseWS.Close();
		}

		/// <summary>
		/// Writes rows contained in passed DataTable.
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <returns>Number of rows written.</returns>
		public int WriteRecords(DataTable tableSource)
		{
			if (!this.IsWriteStreamOpened())
			{
				string erMsg = string.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			return baseWS.WriteRecords(tableSource);
		}

		/// <summary>
		/// Writes rows contained in passed DataTable
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <returns>Number of rows written.</returns>
		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
		{
    		return WriteRecords(tableSource);
		}
			
		/// <summary>
		/// Writes rows contained in passed DataTable
		/// </summary>
		/// <param name="tableSource">Source DataTable with rows to write to database.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <param name="proceedDelflag">Flag to proceed rows with DELFLAG=1.</param>
		/// <returns>Number of rows written.</returns>
		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
    		return WriteRecords(tableSource);
		}
		
		/// <summary>
		/// Opens database table write stream.
		/// </summary>
		/// <param name="tableSchema">Empty DataTable schema.</param>
		public void OpenWriteStream(DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenWS + tableSchema.TableName);
			
			if (!this.HasDir(tableSchema.TableName))
			{
				// A missing table is created from the schema's columns before the stream opens.
				CreateDir(tableSchema);
			}

			baseWS.Open(tableSchema, dbConnParam, this.GetDBTableCodePage(tableSchema.TableName));
		}
		
		/// <summary>
		/// Checks if writing stream mode is currently turned on.
		/// </summary>
		/// <returns><c>true</c> if writing stream mode is on, <c>false</c> otherwise.</returns>
		public bool IsWriteStreamOpened()
		{
			return baseWS.IsOpened();
		}


		// PK
		/// <summary>
		/// Syncronizes keys information with back-end of data source being used. Used to maintain consistency with database source.
		/// </summary>
		public void SyncKeys()
		{
			string erMsg = CultureStrings.ErrPKSyncNotSupported;
			Log.Write(erMsg, Log.MessageType.Error, this);
			throw new MPDbException(erMsg);
		}
				
		/// <summary>
		/// Reserves primary keys to be in use.
		/// </summary>
		/// <param name="tableName">Database table to reserve keys for.</param>
		/// <param name="fieldName">Primary key field name.</param>
		/// <param name="count">Keys count to be reserved.</param>
		/// <returns>Actual keys (range) reserved.</returns>
		public int [] ReservePK(string tableName, string fieldName, int count)
		{
			string erMsg = CultureStrings.ErrPKReserveNotSupported;
			Log.Write(erMsg, Log.MessageType.Error, this);
			throw new MPDbException(erMsg);
		}

		/// <summary>
		/// Reserves primary key to be in use.
		/// </summary>
		/// <param name="tableName">Database table to reserve keys for.</param>
		/// <param name="fieldName">Primary key field name.</param>
		/// <returns>Actual key value reserved.</returns>
		public int ReservePK(string tableName, string fieldName)
		{
			// The three-argument overload always throws, so this line never returns a key.
			int [] reserved = ReservePK(tableName, fieldName, 1);

			int iPK = reserved[0];
			return iPK;
		}
		
		// IMPDbCommandExecuter members

		/// <summary>
		/// Prepares dialect-neutral query; has no effect for this provider.
		/// </summary>
		/// <param name="prepQuery">PrepQuery instance to use.</param>
		public void AddAndPrepare(PrepQuery prepQuery)
		{
		}
		
		/// <summary>
		/// Sets the code page for all the command executions.
		/// </summary>
		/// <param name="codePage">Code page to use for all executions.</param>
		public void SetQueryCodePage(CodePages codePage)
		{
			executerCodePage = codePage;
		}

		/// <summary>
		/// Gets scalar value from passed query.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>First row, first column value.</returns>
		public object GetScalar(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{				
				OleDbCommand comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = query;
				if (this.executerCodePage == CodePages.Windows)
				{
					comm.CommandText = DbfOleDBHelper.ConvertCodePage(comm.CommandText, CodePages.Windows, CodePages.Ascii);
				}
				return comm.ExecuteScalar();
			}
			catch(OleDbException oleDBExc)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDBExc, query);
				Log.Write(oleDBExc, this);
				throw new MPDbException(erMsg, oleDBExc);
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Gets scalar value from passed query.
		/// </summary>
		/// <param name="prepQuery">Query to execute.</param>
		/// <returns>First row, first column value.</returns>
		public object GetScalar(PrepQuery prepQuery)
		{
			OleDbCommand comm = null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = DbfOleDBHelper.ParseQuery(prepQuery);

				return comm.ExecuteScalar();
			}
			catch(OleDbException oleDBExc)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDBExc, comm.CommandText);
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg, oleDBExc);	
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Executes the query and returns its result table.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Result DataTable.</returns>
		DataTable IMPDbCommandExecuter.GetDir(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{				
				DataTable schemaTable = new DataTable();

				OleDbCommand sel_com = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				sel_com.CommandText = query;
				if (this.executerCodePage == CodePages.Windows)
				{
					sel_com.CommandText = DbfOleDBHelper.ConvertCodePage(sel_com.CommandText, CodePages.Windows, CodePages.Ascii);
				}

				OleDbDataAdapter da = new OleDbDataAdapter(sel_com);
				da.FillSchema(schemaTable, SchemaType.Source);
				da.Fill(schemaTable);

				if (this.executerCodePage == CodePages.Windows)
				{
					schemaTable = DbfOleDBHelper.ConvertCodePage(schemaTable, CodePages.Ascii, CodePages.Windows);
				}
				
				return schemaTable;
			}
			catch(OleDbException oleDBExc)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDBExc, query);
				Log.Write(oleDBExc, this);
				throw new MPDbException(erMsg, oleDBExc);
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}

		/// <summary>
		/// Returns database table satisfying given conditions.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="needSchema">Flag indicating if the schema is needed.</param>
		/// <returns>Requested database table.</returns>
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			// The cast selects the IMPDataBase explicit implementation, not this one, which avoids
			// recursion.
			IMPDataBase db = (IMPDataBase) this; // to hide methos with the same name
			return db.GetDir(prepQuery, needSchema);
		}

		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <param name="topCount">Count of records to return.</param>
		/// <returns>Result DataTable.</returns>
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
		{
			IMPDataBase db = (IMPDataBase) this; // to hide methos with the same name
			return db.GetDir(prepQuery, topCount);
		}

		/// <summary>
		/// Executes sql query.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Number of records affected.</returns>
		public int ExecuteNonQuery(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);
			try
			{
				OleDbCommand comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = query;
				if (this.executerCodePage == CodePages.Windows)
				{
					comm.CommandText = DbfOleDBHelper.ConvertCodePage(comm.CommandText, CodePages.Windows, CodePages.Ascii);
				}
				return comm.ExecuteNonQuery();
			}
			catch(OleDbException oleDBExc)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDBExc, query);
                Log.Write(oleDBExc, this);
				throw new MPDbException(erMsg, oleDBExc);
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Executes sql query.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <returns>Number of records affected.</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{
			OleDbCommand comm = null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			try
			{
				comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = DbfOleDBHelper.ParseQuery(prepQuery);

				return comm.ExecuteNonQuery();
			}
			catch(OleDbException oleDBExc)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDBExc, comm.CommandText);
                Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg, oleDBExc);
			}
			catch(Exception exc)
			{
				Log.Write(exc, this);
				throw;
			}
		}
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Read stream opened.</returns>
		public IMPDataBaseReadStream GetReadStream(string query)
		{
			DataTable schemaTable = null;
			return this.GetReadStream(query, out schemaTable);
		}

		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		/// <returns>Read stream opened.</returns>
		public IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema)
		{
			this.CheckAction(CultureStrings.ErrOpenRS);
			if (this.executerCodePage == CodePages.Windows)
			{
				query = DbfOleDBHelper.ConvertCodePage(query, CodePages.Windows, CodePages.Ascii);
			}
			tableSchema = baseRS.Open(query, dbConnParam, this.executerCodePage);
			// The provider is itself the read stream. Only one read stream can be open at a time,
			// and other commands are refused until it is finished.
			return this;
		}
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <returns>Read stream opened.</returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery)
		{
			DataTable schemaTable = null;
			return GetReadStream(prepQuery, out schemaTable);
		}
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		/// <returns>Read stream opened.</returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema)
		{
			tableSchema = OpenReadStream(prepQuery);
			return this;
    	}
		
		/// <summary>
		/// Creates a database with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		public void CreateDatabase(Hashtable param)
		{
			string erMsg = CultureStrings.ErrCreateDatabaseNotSupported;
			Log.Write(erMsg, Log.MessageType.Error, this);
			throw new MPDbException(erMsg);
		}
				
		/// <summary>
		/// Deletes a database created with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		public void DeleteDatabase(Hashtable param)
		{
			string erMsg = CultureStrings.ErrDeleteDatabaseNotSupported;
			Log.Write(erMsg, Log.MessageType.Error, this);
			throw new MPDbException(erMsg);
		}
		# endregion
	
		# region private functions

		// Utility functions		
		
		/// <summary>
		/// Closes read / write stream if their are open
		/// </summary>
		private void CloseStreams()
		{
			if (this.IsReadStreamOpened())
			{
				this.FinishReading();
			}

			if (this.IsWriteStreamOpened())
			{
				this.FinishWriting();
			}
		}
		
		/// <summary>Determines either read or write stream mode is opened.</summary>
		/// <value><c>true</c> if Read or Write stream mode is currently turned on, <c>false</c> otherwise.</value>
		private bool StreamIOMode
		{
			get
			{
				return (this.IsReadStreamOpened() || this.IsWriteStreamOpened());
			}
		}

		private string BuildConnectionString(Hashtable conParam)
		{
			basePath = "";

			// Checking for full connection string first
			if (conParam.Count == 0)
			{
				string erMsg = CultureStrings.ErrConnectionParam;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}			
			
			// A non-empty full connection string takes precedence over dbName. basePath then stays
			// as the empty string set above.
			if (conParam.ContainsKey(DBConst.fullConnection))
			{
				string connString = (string) conParam[DBConst.fullConnection];
				
				connString = connString.Trim();
				if (connString.Length > 0)
				{
					return connString;
				}
			}

			this.CheckConnParam(conParam);	
						
			// dbName names the folder that holds the .dbf files. Jet treats each file in it as a
			// table.
			string rez = string.Format("Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Extended Properties=dBASE IV",
						conParam[DBConst.dbName]);

			// basePath is kept so that table existence can be checked against files on disk.
			basePath = (string) conParam[DBConst.dbName];
			basePath = basePath.Trim();
			return(rez);
		}
		
		private void CheckConnParam(Hashtable conParam)
		{
			string noParams ="";
			
			if (!conParam.ContainsKey(DBConst.dbName))
			{
				noParams = noParams + DBConst.dbName + fldDelim;
			}

			if (noParams.Length > 0)
			{
				string erMsg = CultureStrings.ErrConnectionParamMissed + noParams;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
		}
				
		/// <summary>
		/// Creates database table based on a given table's schema.
		/// </summary>
		/// <param name="tableSchema">DataTable to be used as schema source.</param>
		private void CreateDir(DataTable tableSchema)
		{
			try
			{
				StringBuilder strQuery = new StringBuilder("create table ");
				strQuery.Append(tableSchema.TableName + " (");
			
				for(int i = 0; i < tableSchema.Columns.Count; i++)
				{
					DataColumn dc = tableSchema.Columns[i];
					string colType = GetDBFTypeName(dc.DataType, dc.MaxLength);
					if (colType.Length == 0)
					{
						string erMsg = string.Format(CultureStrings.ErrDirCreating, tableSchema.TableName, dc.DataType, dc.ColumnName);
						Log.Write(erMsg, Log.MessageType.Error, this);
						throw new MPDbException(erMsg);
					}
					
					strQuery.Append(dc.ColumnName + " " + colType);

					// A comma goes after every column except the last.
					if (i < tableSchema.Columns.Count-1)
					{
						strQuery.Append(",");
					}
				}

				strQuery.Append(")");
				OleDbCommand comm = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				comm.CommandText = strQuery.ToString();			
			
				comm.ExecuteNonQuery();
			}
			catch(OleDbException oleDB)
			{
				string erMsg = DbfOleDBHelper.FormatError(oleDB);
				Log.Write(oleDB, this);
				throw new MPDbException(erMsg, oleDB);	
			}
		}
		
		/// <summary>
		/// Returns corresponding database table field type name based on a given .NET type.
		/// </summary>
		/// <param name="dataType">.NET type to get corresponding field type name for.</param>
		/// <param name="size">database table field size (if applicable).</param>
		/// <returns>Database table field type name.</returns>
		private string GetDBFTypeName(Type dataType, int size)
		{
			if (dataType == typeof(byte) || dataType == typeof(Int16) || dataType == typeof(Int32) || dataType == typeof(Int64))
				return "INT";			
			else if (dataType == typeof(string))				
			{
				// A string column with size 0 or an unset size (-1) becomes CHAR with no length.
				if (size <= 0)
				{
					return "CHAR";
				}
				else
				{
					// The size is capped at 254, so a length of 300 becomes VARCHAR(254).
					if (size > 254)
					{
						size = 254;
					}
					return "VARCHAR("+size.ToString()+")";
				}
			}
			else if (dataType == typeof(Double) || dataType == typeof(Single) || dataType == typeof(Decimal))
				return "NUMERIC";
			
			// An empty name marks an unsupported .NET type. CreateDir then throws, naming the type
			// and the column.
			return "";
		}

		/// <summary>
		/// Builds hashtable of tables with code pages being passed in connect string
		/// </summary>
		/// <param name="connParam">Connection params to be passed.</param>
		/// <returns>Hashtable of cp{dbname.UpperCase(), DBConst.CodePages CodePage}.</returns>
		private Hashtable GetTablesCodePage(Hashtable connParam)
		{			
			Hashtable rez = new Hashtable();
			
			foreach(DictionaryEntry de in connParam)
			{
				string tabName = (string) de.Key;
				// The prefix is matched case-insensitively. The rest of the key is upper-cased to
				// become the table name, so the prefix followed by "goods" maps to "GOODS".
				if (tabName.Length >= DBConst.CodePagePrefix.Length)
				{
					string tabPrefix = tabName.Substring(0, DBConst.CodePagePrefix.Length);
					if (string.Compare(tabPrefix, DBConst.CodePagePrefix, true) == 0)
					{
						// cp prefix in connect string detected
						rez[tabName.Substring(DBConst.CodePagePrefix.Length).ToUpper()] = (CodePages) System.Enum.Parse(typeof(CodePages), Convert.ToString(de.Value), true);
					}
				}
			}

			return rez;
		}

		/// <summary>
		/// Gets the database table code page.
		/// </summary>
		/// <param name="tableName">Database table name to query code page for.</param>
		/// <returns>Code page of the table.</returns>
		private CodePages GetDBTableCodePage(string tableName)
		{
			// The lookup is upper-cased to match the keys built in GetTablesCodePage, so table
			// names are case-insensitive here.
			if (this.cpTables.ContainsKey(tableName.ToUpper()))
			{
				return (CodePages) cpTables[tableName.ToUpper()];
			}
			else
			{
				// A table with no entry of its own uses the connection-wide code page, which is
				// Windows unless dbCodePage says otherwise.
				return defaultCodePage;
			}
		}

		/// <summary>
		/// Checks database connection state and stream I/O state to ensure ability of further actions.
		/// </summary>
		/// <param name="errMsg">Error message to use if db not connected or write / read stream opened.</param>
		private void CheckAction(string errMsg)
		{
			// Every command needs an open connection and no open read or write stream. A stream
			// occupies the connection until it is finished.
			if (!this.IsOpened())
			{
				string erMsg = errMsg + CultureStrings.DBNotOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			if(this.IsReadStreamOpened())
			{
				string erMsg = errMsg + CultureStrings.RSAlreadyOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
			
			if (this.IsWriteStreamOpened())
			{
				string erMsg = errMsg + CultureStrings.WSAlreadyOpen;
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
		}

		/// <summary>
		/// Checks database connection state, stream I/O state and database table existence.
		/// </summary>
		/// <param name="errMsg">Error message to use if not connected, write / read stream opened or no table exists.</param>
		/// <param name="dirName">Database table to check for.</param>
		private void CheckDirAction(string errMsg, string dirName)
		{
			this.CheckAction(errMsg);
			// Table commands also need the table's .dbf file to already exist.
			if (!this.HasDir(dirName))
			{
				string erMsg = string.Format(CultureStrings.DirAbsent, errMsg, dirName);
				Log.Write(erMsg, Log.MessageType.Error, this);
				throw new MPDbException(erMsg);
			}
		}
		# endregion
	}
}
