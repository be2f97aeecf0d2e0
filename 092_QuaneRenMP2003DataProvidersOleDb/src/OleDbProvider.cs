using System;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.OleDb
{
	/// <summary>
	/// OLEDB провайдер доступа к данным.
	/// </summary>
	public class OleDbProvider : RDMSCommon, IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader, IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter, IMPDataBaseService
	{
		#region Constructors
		/// <summary>
		/// Конструктор провайдера
		/// </summary>
		public OleDbProvider()
		{
			dbConnParam.inTransaction	= false;
			dbConnParam.dbConn			= null;
			dbConnParam.dbTrans			= null;
			// Default command timeout value, kept in the connection parameters; SetTimeout
			// replaces it.
			dbConnParam.dbTimeout		= 2400;

			baseRS						= new DataBaseReadStream();
			baseWS						= new DataBaseWriteStream();
		}
		#endregion

		#region IMPDataBase Members

		/// <summary>
		/// Open data source. 
		/// </summary>
		/// <param name="conParam">Произвольные параметры соединения.</param>
		public void Open(Hashtable conParam)
		{
			Open(conParam, true, false);
		}

		/// <summary>
		/// Open data source. 
		/// </summary>
		/// <param name="conParam">Произвольные параметры соединения.</param>
		/// <param name="usePool">Явно указываем использовать или нет пулинг.</param>
		public void Open(Hashtable conParam, bool usePool)
		{
			Open(conParam, usePool, false);
		}

		/// <summary>
		/// Open data source. 
		/// </summary>
		/// <param name="conParam">Произвольные параметры соединения.</param>
		/// <param name="usePool">Явно указываем использовать или нет пулинг.</param>
		/// <param name="useSysLog">Явно указываем использовать или нет системный журнал mpSysLog</param>
		public void Open(Hashtable conParam, bool usePool, bool useSysLog)
		{
			if( IsOpened() )
			{
				string msg = CultureStrings.ErrAlreadyConnected;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			try
			{
				// Only a false useSysLog is accepted.
				if(useSysLog)
				{
					throw new NotSupportedException(CultureStrings.UseSysLogNotSupported);
				}
				this.useSysLog = false;

				string connectionString = BuildConnectionString(conParam, usePool);

				dbConnParam.inTransaction		= false;
				dbConnParam.dbConn				= new OleDbConnection(connectionString);
				dbConnParam.dbConn.Open();
				// Prepared commands from an earlier connection are dropped because they are bound
				// to that connection.
				ClearCommands();

				this.dbParam					= RDMSCommon.CopyParam(conParam);
			}
			catch(OleDbException e)
			{
				if(IsOpened())
				{
					dbConnParam.dbConn.Close();
				}
				
				dbConnParam.dbConn				= null;
				string msg = OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				if(IsOpened())
				{
					dbConnParam.dbConn.Close();
				}
				
				dbConnParam.dbConn				= null;
				Log.Write(e, this);
				throw;
			}
		}
		/// <summary>
		/// Close connection.
		/// </summary>
		public void Close()
		{
			try
			{
				if( IsOpened() )
				{
					// Streams are closed before the transaction ends and the connection closes,
					// because they use this connection.
					CloseStreams();

					// An open transaction is always rolled back on close, never committed.
					if(InTransaction())
					{
						EndTransaction(false);
					}
					ConnectionSafeClose();

					ClearCommands();
				}
			}
			catch(OleDbException e)
			{
				string msg = OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			finally
			{
				this.columnTypesCache.Clear();
				dbConnParam.dbConn				= null;
				baseRS							= new DataBaseReadStream();
				baseWS							= new DataBaseWriteStream();
				this.dbParam					= null;
			}
		}

		/// <summary>
		/// Параметры коннекта, с которым было осуществлено открытие текущего объекта.
		/// </summary>
		public Hashtable DBParam
		{
			get { return this.dbParam; }
		}

		/// <summary>
		/// Begin transaction over data source connection.
		/// </summary>
		public void BeginTransaction()
		{
			BeginTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// Begin transaction over data source connection.
		/// </summary>
		/// <param name="isolationLevel">Transaction isolation level.</param>
		public void BeginTransaction(IsolationLevel isolationLevel)
		{
			if( !IsOpened() )
			{
				string msg = CultureStrings.ErrTransDBNotOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

			if( InTransaction() )
			{
				string msg = CultureStrings.ErrTransAlreadyOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

			// A read stream that marks records as read may stay open, because it is handed the new
			// transaction below; any other open stream blocks starting a transaction.
			if( IsReadStreamOpened() && !baseRS.MarkRecordsAsRead)
			{
				string msg = CultureStrings.ErrTransRSOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

			if( IsWriteStreamOpened() )
			{
				string msg = CultureStrings.ErrTransWSOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

			try
			{
				dbConnParam.dbTrans			= dbConnParam.dbConn.BeginTransaction(isolationLevel);
				dbConnParam.inTransaction	= true;
				// The marking read stream takes the refreshed connection parameters so its later
				// marking runs inside this transaction.
				if(this.baseRS.IsOpened() && baseRS.MarkRecordsAsRead)
				{
					this.baseRS.SetConnectionParam(this.dbConnParam);
				}
				// Cached prepared commands have to be bound to the current transaction, because
				// OLE DB rejects a command whose transaction differs from the connection's pending
				// one.
				SetCmdTransacion(dbConnParam.dbTrans);
			}
			catch(OleDbException e)
			{
				dbConnParam.dbTrans			= null;
				dbConnParam.inTransaction	= false;
				SetCmdTransacion(null);
				string msg = OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				dbConnParam.dbTrans			= null;
				dbConnParam.inTransaction	= false;
				SetCmdTransacion(null);
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// End transaction.
		/// </summary>
		/// <param name="commitTrans">Flag to perform commit transaction or rollback transaction.</param>
		public void EndTransaction(bool commitTrans)
		{
			try
			{
				// Rolling back when there is no transaction is a silent no-op, which lets cleanup
				// paths call this unconditionally; committing with no transaction is an error.
				if( !InTransaction() && !commitTrans)
					return;
				if( !InTransaction() &&   commitTrans)
				{
					string msg = CultureStrings.ErrCommit;
					Log.Write(msg, Log.MessageType.Error, this);
					throw new MPDbException(msg);
				}

				if(commitTrans)
					dbConnParam.dbTrans.Commit();
				else
					dbConnParam.dbTrans.Rollback();
			}
			catch(OleDbException e)
			{
				string msg = OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			finally
			{
				// The transaction state is always reset, even when commit or rollback throws, so
				// the provider never stays marked as being in a transaction after this call.
				dbConnParam.inTransaction	= false;
				dbConnParam.dbTrans			= null;
				SetCmdTransacion(null);
			}
		}



		/// <summary>
		/// Update specific directory in the data source.
		/// </summary>
		/// <param name="tableSource">Data directory to write.</param>
		public int UpdateDir(DataTable tableSource)
		{
			return UpdateDir(tableSource, null);
		}
		/// <summary>
		/// Update specific directory in the data source.
		/// </summary>
		/// <param name="tableSource">Data directory to write.</param>
		/// <param name="fieldsToIgnore">Fields to ignore.</param>
		public int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			bool tempTrans				= false;
			int recordsCount			= 0;

			CheckDirAction(CultureStrings.ErrDirUpdate+tableSource.TableName, tableSource.TableName);

			try
			{
				if(!InTransaction())
				{
					BeginTransaction();
					tempTrans			= true;
				}
					
				// The write stream is opened with an empty copy of the structure, so the schema is
				// taken from the source table without its rows.
				DataTable tableSchema	= tableSource.Clone();
				OpenWriteStream(tableSchema);
				recordsCount			= WriteRecords(tableSource, fieldsToIgnore);
				FinishWriting();

				// Only a transaction this method started is committed here; a caller's transaction
				// is left for the caller to end.
				if(tempTrans)
				{
					EndTransaction(true);
				}
			}
			catch(OleDbException e)
			{
				if(tempTrans)
				{
					EndTransaction(false);
				}
				string msg				= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				if(tempTrans)
				{
					EndTransaction(false);
				}
                // The write stream is closed only on non-OLE DB failures; on an OleDbException the
                // stream is left as it is.
                if (IsWriteStreamOpened())
                {
                    baseWS.Close();
                }
				Log.Write(e, this);
				throw;
			}

			return recordsCount;
		}


		/// <summary>
		/// Return specific directory schema.
		/// </summary>
		/// <param name="dirName">Directory name for schema retrievement.</param>
		/// <returns>Directory shema.</returns>
		public DataTable GetDirSchema(string dirName)
		{
			CheckDirAction(CultureStrings.ErrSchemaRetrieve+dirName, dirName);

			try
			{
				DataTable tableSchema							= new DataTable(dirName);
				OleDbCommand command							= OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText							= "select * from "+dirName;
				OleDbDataAdapter adapter						= new OleDbDataAdapter(command);
				adapter.FillSchema(tableSchema, SchemaType.Source);

				return tableSchema;
			}
			catch(OleDbException e)
			{
				string msg										= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
		}
		/// <summary>
		/// Return specific directory with all fields.
		/// </summary>
		/// <param name="dirName">Directory name for retrievement.</param>
		/// <returns>Directory (DataTable)</returns>
		public DataTable GetDir(string dirName)
		{
			return GetDir(dirName, "", "", "", false);
		}
		/// <summary>
		/// Return specific directory with all fields.
		/// </summary>
		/// <param name="dirName">Directory name for retrievement.</param>
		/// <param name="topCount">Top records to retrieve.</param>
		/// <returns>Directory (DataTable)</returns>
		public DataTable GetDir(string dirName, int topCount)
		{
			return GetDir(dirName, topCount, "", "");
		}
		/// <summary>
		/// Return specific directory with all fields.
		/// </summary>
		/// <param name="dirName">Directory name for retrievement.</param>
		/// <param name="topCount">Top records to retrieve.</param>
		/// <param name="condWhere">Where condition.</param>
		/// <param name="condOrder">Order condition.</param>
		/// <returns>Directory (DataTable)</returns>
		public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
		{
			CheckDirAction(CultureStrings.ErrDirRead+dirName, dirName);

			try
			{
				string sql						= OleDbBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, "", topCount);

				DataTable dataTable				= new DataTable(dirName);
				OleDbCommand command			= OleDbBaseHelper.CreateNewCommand(dbConnParam);
				command.CommandText				= sql;
				OleDbDataAdapter adapter		= new OleDbDataAdapter(command);
				adapter.FillSchema(dataTable, SchemaType.Source);
				adapter.Fill(dataTable);

				return dataTable;
			}
			catch(OleDbException e)
			{
				string msg						= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}
		/// <summary>
		/// Return specific directory with all fields.
		/// </summary>
		/// <param name="dirName">Directory name for retrievement.</param>
		/// <param name="condWhere">Where condition.</param>
		/// <param name="condOrder">Order condition.</param>
		/// <param name="saleAreaID">Sales area ID to perform retrieve.</param>
		/// <param name="markRecordsAsRead">Mark readed records as readed.</param>
		/// <returns>Directory (DataTable)</returns>
		public DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			bool tempTrans										= false;

			CheckDirAction(CultureStrings.ErrDirRead+dirName, dirName);
			
			try
			{
				string sql										= OleDbBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);

				// A temporary transaction is opened only when records are to be marked as read, so
				// the read and the marking commit or roll back together. The non-short-circuit &
				// evaluates both sides, which has no side effect here.
				if( !InTransaction() & markRecordsAsRead)
				{
					BeginTransaction();
					tempTrans									= true;
				}

				DataTable dataTable								= new DataTable(dirName);

				OleDbCommand command							= OleDbBaseHelper.CreateNewCommand(dbConnParam);
				command.CommandText								= sql;
				OleDbDataAdapter adapter						= new OleDbDataAdapter(command);
				adapter.FillSchema(dataTable, SchemaType.Source);
				adapter.Fill(dataTable);

				if(markRecordsAsRead)
				{
					OleDbBaseHelper.MarkRecordsAsRead(dataTable, dbConnParam);
				}
				if(tempTrans)
				{
					EndTransaction(true);
				}

				return dataTable;
			}
			catch(OleDbException e)
			{
				if(tempTrans)
				{
					EndTransaction(false);
				}
				string msg										= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				if(tempTrans)
				{
					EndTransaction(false);
				}
				Log.Write(e, this);
				throw;
			}
		}
		/// <summary>
		///  Return specific directory with all fields specified in a query text.
		/// </summary>
		/// <param name="prepQuery">Prepared query to perform</param>
		/// <param name="needSchema">Is directory schema retrieve needed.</param>
		/// <returns>Directory (DataTable)</returns>
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			OleDbCommand command				= null;

			CheckAction(CultureStrings.ErrSQLExecute+prepQuery.QueryText);

			try
			{
				if(!this.preparedCmdList.ContainsKey(prepQuery))
				{
					AddAndPrepare(prepQuery);
				}
				command											= (OleDbCommand)this.preparedCmdList[prepQuery];
                OleDbBaseHelper.FillParamsValue(command.Parameters, prepQuery);
                DataTable dataTable                             = new DataTable();

                if (needSchema)
                {
                    // The schema comes from a separate command because FillSchema would otherwise
                    // run on the cached prepared command. The rows are still read through the
                    // prepared command below.
                    OleDbCommand commandForSchema               = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
                    commandForSchema.CommandText                = command.CommandText;  
                    OleDbBaseHelper.FillParameterCollection(commandForSchema.Parameters, prepQuery, this.dbConnParam, this.columnTypesCache);
                    OleDbDataAdapter schemaAdapter              = new OleDbDataAdapter(commandForSchema);
                    schemaAdapter.FillSchema(dataTable, SchemaType.Source);
                }
				OleDbDataAdapter adapter						= new OleDbDataAdapter(command);
				adapter.Fill(dataTable);

				return dataTable;
			}
			catch(OleDbException e)
			{
				string providerError							= OleDbBaseHelper.GetQueryForLog(command);
				string msg										= OleDbBaseHelper.FormatError(e, providerError);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}
		/// <summary>
		///  Return specific directory with all fields specified in a query text.
		/// </summary>
		/// <param name="prepQuery">Prepared query to perform</param>
		/// <param name="topCount">Maximum records count to be returned.</param>
		/// <returns>Directory (DataTable)</returns>
		DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
		{
			OpenReadStream(prepQuery);
			try
			{
				bool readFinished;
				return ReadRecords(topCount, out readFinished);
			}
			finally
			{
				FinishReading();
			}
		}
		/// <summary>
		///  Return specific directory with all fields specified in a query text.
		/// </summary>
		/// <param name="prepQuery">Prepared query to perform</param>
		/// <param name="needSchema">Is directory schema retrieve needed.</param>
		/// <param name="topCount">Maximum records count to be returned.</param>
		/// <returns>Directory (DataTable)</returns>
		public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
		{
			// The first open only obtains the result schema. The primary key and unique
			// constraints are then removed so the rows read below can contain duplicates without
			// failing the DataTable's constraint checks.
			DataTable tableStruct							= OpenReadStream(prepQuery);
			FinishReading();
			tableStruct.PrimaryKey = new DataColumn[0];
			RDMSCommon.ClearUniqueColumns(tableStruct);
			OpenReadStream(prepQuery, tableStruct);
			try
			{
				bool readFinished;
				return ReadRecords(topCount, out readFinished);
			}
			finally
			{
				FinishReading();
			}
		}
		/// <summary>
		/// Execute ModifyDir SQL command.
		/// </summary>
		/// <param name="dirName">Directory to modify.</param>
		/// <param name="dirFields">Fields to update.</param>
		/// <param name="cond">Direcotry records filter. See filter policy.</param>
		/// <returns>Modified records count.</returns>
		public int ModifyDir(string dirName, Hashtable dirFields, string cond)
		{
			OleDbCommand command						= null;

			CheckDirAction(CultureStrings.ErrDirUpdate+dirName, dirName);
			
			try
			{
				cond									= cond.Trim();
				StringBuilder query						= new StringBuilder("update "+dirName+" SET ");
						
				// An empty field set would produce an invalid SET clause, so it is rejected before
				// any SQL runs.
				if(dirFields.Count==0)
				{
					throw new MPDbException(string.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName));
				}
				short counter							= 1;

				foreach(DictionaryEntry sqlCommand in dirFields)
				{
					string columnName					= (string)sqlCommand.Key; 
					// Values are cast to string, so every value in dirFields has to be a string;
					// NormalizeValue then prepares it for insertion into the SQL text.
					string columnValue					= (string)sqlCommand.Value;
					columnName							= columnName.Trim();
					if(columnName.Length==0)
					{
						string msg						= string.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);
						Log.Write(msg, Log.MessageType.Error, this);
						throw new MPDbException(msg);
					}

					columnValue							= NormalizeValue(columnValue);
					query.Append(columnName+"="+columnValue);
					// A comma goes after every assignment except the last, which dirFields.Count
					// identifies.
					if(counter<dirFields.Count)
					{
						query.Append(",");
					}
					counter++;
				}
				// A blank condition updates every row of the table.
				if(cond.Length>0)
				{
					query.Append(" where "+cond);
				}
                command                                 = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText						= query.ToString();
				int modifyDirCount						= command.ExecuteNonQuery();

				return modifyDirCount;
			}
			catch(OleDbException e)
			{
				string msg								= "";
				if(command!=null)
				{
					msg									= "SQL Query=\""+command.CommandText+"\"";
				}
				msg										= OleDbBaseHelper.FormatError(e, msg);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
		}

		/// <summary>
		/// Check the specified directory existance in the data source.
		/// </summary>
		/// <param name="dirName">Directory name to check.</param>
		/// <returns>True, if given directory exist in data source, false - otherwise.</returns>
		public bool HasDir(string dirName)
		{
			try
			{
                OleDbCommand command                    = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
                command.CommandText						= "select * from "+dirName;
				DataTable dataTable						= new DataTable();
				OleDbDataAdapter adapter				= new OleDbDataAdapter(command);
				// FillSchema runs the query for metadata only. A missing table surfaces as an
				// OleDbException, which is rethrown, so this method returns true or throws and
				// never returns false.
				adapter.FillSchema(dataTable, SchemaType.Source);

				return true;
			}
			catch(OleDbException e)
			{
				string msg								= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
		}

		/// <summary>
		/// Execute ClearDir SQL command.
		/// </summary>
		/// <param name="dirName">Directory to clear.</param>
		/// <param name="deleteAll">Delete all records or only deleted ones.</param>
		/// <returns>Deleted records count.</returns>
		public int ClearDir(string dirName, bool deleteAll)
		{
			OleDbCommand command						= null;

			CheckDirAction(CultureStrings.ErrDirClear+dirName, dirName);
			
			try
			{
				int clearDirCount						= 0;

                command                                 = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				if(deleteAll)
				{
					command.CommandText					= "delete from "+dirName;
					clearDirCount						= command.ExecuteNonQuery();
				}
				else
				{
					// Only rows with DELFLAG equal to 1 are removed when deleteAll is false.
					command.CommandText					= "delete from "+dirName+" where DELFLAG=1";
					clearDirCount						= command.ExecuteNonQuery();
				}

				return clearDirCount;
			}
			catch(OleDbException e)
			{
				string msg								= "";
				if(command!=null)
				{
					msg									= "SQL Query=\""+command.CommandText+"\"";
				}
				msg										= OleDbBaseHelper.FormatError(e, msg);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
		}

		/// <summary>
		/// Execute ClearDir SQL command.
		/// </summary>
		/// <param name="dirName">Directory to clear.</param>
		/// <param name="condWhere">sql where condition to specify records to delete.</param>
		/// <returns>Deleted records count.</returns>
		public int ClearDir(string dirName, string condWhere)
		{
			OleDbCommand command						= null;

			CheckDirAction(CultureStrings.ErrDirClear+dirName, dirName);
			
			try
			{
				int clearDirCount						= 0;

                command                                 = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				// A blank where condition deletes every row.
				if(condWhere.Trim().Length==0)
				{
					command.CommandText					= "delete from "+dirName;
					clearDirCount						= command.ExecuteNonQuery();
				}
				else
				{
					command.CommandText					= "delete from "+dirName+" where "+condWhere;
					clearDirCount						= command.ExecuteNonQuery();
				}

				return clearDirCount;
			}
			catch(OleDbException e)
			{
				string msg								= "";
				if(command!=null)
				{
					msg									= "SQL Query=\""+command.CommandText+"\"";
				}
				msg										= OleDbBaseHelper.FormatError(e, msg);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
		}

		/// <summary>
		/// Not supported by this provider.
		/// </summary>
		/// <param name="dirToDel">Directory to clear.</param>
		/// <param name="delMarked">Delete all records or only deleted ones.</param>
		/// <returns>Deleted records count.</returns>
		public int ClearDir(DataTable dirToDel, bool delMarked)
		{
			throw new NotSupportedException();
		}


		#endregion

		#region IMPDataBaseService Members
		/// <summary>
		/// Return true, if transaction is open
		/// </summary>
		public bool InTransaction()
		{
			return dbConnParam.inTransaction;
		}

		/// <summary>
		/// Проверяет поддерживает ли провайдер потоковое IO.
		/// </summary>
		public bool SupportsStreamIO()
		{
			return true;
		}

		/// <summary>
		/// Return true, if connection is open.
		/// </summary>
		public bool IsOpened()
		{
			return (dbConnParam.dbConn!=null && dbConnParam.dbConn.State == ConnectionState.Open);
		}

		/// <summary>
		/// Return RDMS version.
		/// </summary>
		public string GetRDMSVersion()
		{
			try
			{
				if(!IsOpened())
				{
					string msg							= CultureStrings.ErrDBVersion;
					Log.Write(msg, Log.MessageType.Error, this);
					throw new MPDbException(msg);
				}

				return dbConnParam.dbConn.ServerVersion;
			}
			catch(OleDbException e)
			{
				string msg								= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
		}

		/// <summary>
		/// Return RDMS name.
		/// </summary>
		public string GetRDMSName()
		{
            return "OleDb Data Provider";
		}

		/// <summary>
		/// Set the query execution timeout.
		/// </summary>
		/// <param name="timeout">Timeout to set.</param>
		public void SetTimeout(int timeout)
		{
			if(timeout<0)
			{
				string err								= string.Format(CultureStrings.ErrQueryTimeoutInvalid, timeout);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}
			// The timeout cannot change while a stream is open, so a running stream keeps the
			// timeout it started with.
			if(IsReadStreamOpened())
			{
				string err								= CultureStrings.ErrQueryTimeoutRSOpen;
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}
			if(IsWriteStreamOpened())
			{
				string err								= CultureStrings.ErrQueryTimeoutWSOpen;
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}

			dbConnParam.dbTimeout				= timeout;
			SetCommandsTimeout(timeout);
		}

		/// <summary>
		/// Return query execution timeout.
		/// </summary>
		public int GetTimeout()
		{
			return dbConnParam.dbTimeout;
		}

		/// <summary>
		/// Return user DB engine type: MS, Ora, ODBC, OleDB
		/// </summary>
		public DBType GetEngineType()
		{
			return DBType.OleDB;
		}

		/// <summary>
		/// Not supported by this provider.
		/// </summary>
		/// <param name="systemID">Workstation ID.</param>
		/// <param name="sAreaID">Sales area ID.</param>
		/// <param name="cashierID">Cashier ID.</param>
		/// <param name="eventCode">Event code.</param>
		/// <param name="eventData">Event additional data.</param>
		public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData)
		{
            throw new NotSupportedException();
		}

		/// <summary>
		/// Not supported by this provider.
		/// </summary>
		/// <param name="systemID">Workstation ID.</param>
		/// <param name="eventCode">Event code.</param>
		/// <param name="eventData">Event additional data.</param>
		public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
		{
            throw new NotSupportedException();
		}

        /// <summary>
        /// Провайдер работы со схемой не поддерживается, возвращает null.
        /// </summary>
        public ISchemaProvider CreateSchemaProvider()
        {
            return null;
        }

		#endregion

		#region IMPDataBaseReadStream Members
		/// <summary>
		/// Opens the data readering stream.
		/// </summary>
		public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			CheckDirAction(CultureStrings.ErrOpenRSForDir+dirName, dirName);

			return baseRS.Open(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead, this.dbConnParam);
		}
		
		/// <summary>
		/// Opens the data readering stream.
		/// </summary>
		public DataTable OpenReadStream(PrepQuery prepQuery)
		{
			CheckAction(CultureStrings.ErrOpenRS);

			if(!this.preparedCmdList.ContainsKey(prepQuery))
			{
				AddAndPrepare(prepQuery);
			}
			OleDbCommand command							= (OleDbCommand)this.preparedCmdList[prepQuery];
            OleDbBaseHelper.FillParamsValue(command.Parameters, prepQuery);

			return baseRS.Open(command, this.dbConnParam);
		}

		/// <summary>
		/// Opens the data readering stream.
		/// </summary>
		/// <param name="prepQuery">Query to use data from.</param>
		/// <param name="tableSchema">Columns schema.</param>
		public void OpenReadStream(PrepQuery prepQuery, DataTable tableSchema)
		{
			CheckAction(CultureStrings.ErrOpenRS);

			if(!this.preparedCmdList.ContainsKey(prepQuery))
			{
				AddAndPrepare(prepQuery);
			}
			OleDbCommand command							= (OleDbCommand)this.preparedCmdList[prepQuery];
			OleDbBaseHelper.FillParamsValue(command.Parameters, prepQuery);

			baseRS.Open(command, this.dbConnParam, tableSchema);
		}

		/// <summary>
		/// Closes the data readering stream.
		/// </summary>
		public void FinishReading()
		{
			baseRS.Close();
		}

		/// <summary>
		/// Reads a library of the records from the stream.
		/// </summary>
		/// <param name="maxRecCount">Number of records to read.</param>
		/// <param name="isEof">Marker: all records were read or not.</param>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			if(!IsReadStreamOpened())
			{
				string err									= CultureStrings.ErrRSNotOpen;
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}
			return baseRS.ReadRecords(maxRecCount, out isEof);
		}



		/// <summary>
		/// Checks a status of the data reading stream.
		/// </summary>
		/// <returns><b>true</b> if the stream is for reading is open. Otherwise -<b>false</b>.</returns>
		public bool IsReadStreamOpened()
		{
			return baseRS.IsOpened();
		}
		#endregion

		#region IMPDataBaseWriteStream Members
		/// <summary>
		/// Closes the data writing stream.
		/// </summary>
		public void FinishWriting()
		{
			baseWS.Close();
		}
		/// <summary>
		/// Writes a library of the records to the stream.
		/// </summary>
		/// <param name="tableSource">Records to write.</param>
		public int WriteRecords(DataTable tableSource)
		{
			return WriteRecords(tableSource, null);

		}
		/// <summary>
		/// Writes a library of the records to the stream.
		/// </summary>
		/// <param name="tableSource">Records to write.</param>
		/// <param name="fieldsToIgnore">Records column names to ignore.</param>
		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
		{
			return WriteRecords(tableSource, fieldsToIgnore, false);
		}
		/// <summary>
		/// Writes a library of the records to the stream.
		/// </summary>
		/// <param name="tableSource">Records to write.</param>
		/// <param name="fieldsToIgnore">Records column names to ignore.</param>
		/// <param name="proceedDelflag">Marker: to delete or not to delete record physically from the datatable (specified to <paramref name="tableSource"/>) if delflag is true.</param>
		public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			if(!IsWriteStreamOpened())
			{
				string err									= string.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}
			return baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
		}
		/// <summary>
		/// Opens the data writing stream.
		/// </summary>
		/// <param name="tableSchema">Source records schema.</param>
		public void OpenWriteStream(DataTable tableSchema)
		{
			CheckDirAction(CultureStrings.ErrOpenWS+tableSchema.TableName, tableSchema.TableName);
			baseWS.Open(tableSchema, this.dbConnParam, this.columnTypesCache);
		}
		/// <summary>
		/// Checks a writing stream opening status.
		/// </summary>
		/// <returns><b>true</b> if the stream is opened and its state may be changed. Otherwise - <b>false</b>.</returns>
		public bool IsWriteStreamOpened()
		{
			return baseWS.IsOpened();
		}
		#endregion

		#region IMPBaseKeysHolder Members
		///<summary>
		/// Ресинхронизация доступных для резервации ключей
		///</summary>
		public void SyncKeys()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Reserve a PK for a Record
		/// </summary>
		/// <param name="tableName">Table name in which PK must be reserved.</param>
		/// <param name="fieldName">Field name in which PK must be reserved.</param>
		/// <param name="count">Count of keys to reserve.</param>
		public int[] ReservePK(string tableName, string fieldName, int count)
		{
			CheckAction(CultureStrings.ErrPKReserve);

			// Reservation runs in its own transaction and commits it at once; inside a caller's
			// transaction that commit would end the caller's work, so an open transaction is
			// refused.
			if(InTransaction())
			{
				string msg											= CultureStrings.ErrPKReserveTransOpened;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			// Zero or negative counts are rejected, so the returned array always has at least one
			// element, and the single-key overload can read index 0.
			if(count<1)
			{
				string err											= CultureStrings.ErrPKReserveNumZerro;
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}

			try
			{
				// RepeatableRead keeps the row changed by the update locked until commit, so the
				// value read back below belongs to this caller's block and not to a concurrent
				// reservation.
				BeginTransaction(System.Data.IsolationLevel.RepeatableRead);
							
				OleDbCommand command								= OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText									= string.Format("update {0} set {1}={1}+{2} where {3}=? and {4}=?", 
					DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK,
					count, 
					DBConst.PkHolder.pkTableName, 
					DBConst.PkHolder.pkFieldName);
				// The whole statement is upper-cased, and so are the parameter values below; the
				// key-holder table therefore has to store table and field names in upper case for
				// the where clause to match.
				command.CommandText									= command.CommandText.ToUpper();
				command.Parameters.AddWithValue("?", (tableName ?? "").ToUpper());
				command.Parameters.AddWithValue("?", (fieldName ?? "").ToUpper());
				// The increment is written before the read so the row is locked first. If no row
				// matches, nothing changes, and the empty read below raises the error.
				command.ExecuteNonQuery();

				command.CommandText									= string.Format("select * from {0} where {1}=? and {2}=?", 
					DBConst.PkHolder.TableName, 
					DBConst.PkHolder.pkTableName, 
					DBConst.PkHolder.pkFieldName);
				command.CommandText									= command.CommandText.ToUpper();
				DataTable pkHolder									= new DataTable(DBConst.PkHolder.TableName);
				OleDbDataAdapter adapter							= new OleDbDataAdapter(command);
				adapter.Fill(pkHolder);

				// No holder row exists for this table and field pair; the transaction is rolled
				// back by the catch below.
				if(pkHolder.Rows.Count==0)
				{
					string err										= string.Format(CultureStrings.ErrPKReserveColNotFound, tableName, fieldName, DBConst.PkHolder.TableName);
					Log.Write(err, Log.MessageType.Error, this);
					throw new MPDbException(err);
				}

				int[] pkReserved									= new int[count];
				// The update added count to lastPK, so the read-back value is the last key of the
				// block. Example: lastPK was 100, count 5, the update makes it 105, firstPK =
				// 105-5+1 = 101, and the keys returned are 101..105.
				int firstPK											= Convert.ToInt32(pkHolder.Rows[0][DBConst.PkHolder.lastPK])-count+1;
				for(int i=0; i<count; i++)
				{
					pkReserved[i]									= firstPK+i;
				}

				EndTransaction(true);
				return pkReserved;
			}
			catch(OleDbException e)
			{
				EndTransaction(false);
				string msg											= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				EndTransaction(false);
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Reserve a PK for a Record
		/// </summary>
		/// <param name="tableName">Table name in which PK must be reserved.</param>
		/// <param name="fieldName">Field name in which PK must be reserved.</param>
		public int ReservePK(string tableName, string fieldName)
		{
			return ReservePK(tableName, fieldName, 1)[0];
		}
		#endregion

		#region IMPDbCommandExecuter Members
		/// <summary>
		/// Готовит и добавляет в хранилише запрос с параметрами для последующего выполнения.
		/// </summary>
		/// <param name="prepQuery">Запрос, который необходимо подготовить для дальнейшего выполнения в методе IMPDataBase.GetDir.</param>
		public void AddAndPrepare(PrepQuery prepQuery)
		{
			try
			{
				CheckAction(CultureStrings.ErrPrepQuery);
				// Preparing the same query twice is a no-op, so callers may call this before every
				// execution.
				if(this.preparedCmdList.ContainsKey(prepQuery))
				{
					return;
				}
				OleDbCommand command				= OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText					= prepQuery.QueryText;
			
				OleDbBaseHelper.FillParameterCollection(command.Parameters, prepQuery, this.dbConnParam, this.columnTypesCache);
				// Prepare is called only for parameterised commands; a command without parameters
				// is still cached with its text unchanged.
				if(command.Parameters.Count>0)
				{
					foreach(QueryParam param in prepQuery.Parameters)
					{
						// A placeholder at the very end of the text has no following character to
						// match the replacements below, so it is cut off and replaced with "?"
						// here.
						if(command.CommandText.EndsWith(string.Format("{0}{1}", QueryParam.ParamsPref, param.ParamName))) 
						{
							int paramPosition			= command.CommandText.LastIndexOf(string.Format("{0}{1}", QueryParam.ParamsPref, param.ParamName));
							command.CommandText			= command.CommandText.Substring(0,paramPosition);
							command.CommandText			+= "?";
						}
						// Each placeholder is swapped for "?" only when followed by one of these
						// delimiters, so a parameter whose name is a prefix of another's is not
						// replaced inside the longer name. OLE DB binds "?" markers by position,
						// so the order of the parameter collection has to match the order of the
						// markers in the text.
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1},", QueryParam.ParamsPref, param.ParamName), "?,");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1} ", QueryParam.ParamsPref, param.ParamName), "? ");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1})", QueryParam.ParamsPref, param.ParamName), "?)");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1}>", QueryParam.ParamsPref, param.ParamName), "?>");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1}<", QueryParam.ParamsPref, param.ParamName), "?<");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1}=", QueryParam.ParamsPref, param.ParamName), "?=");
						command.CommandText			= command.CommandText.Replace(string.Format("{0}{1}!", QueryParam.ParamsPref, param.ParamName), "?!");
					}
					command.Prepare();
				}
				// The cache is keyed by the PrepQuery object itself. Repeated calls with the same
				// instance reuse the command and only refill parameter values.
				this.preparedCmdList[prepQuery]		= command;
			}
			catch(OleDbException e)
			{
				string msg							= OleDbBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
		}


		/// <summary>
		/// Не используется данным провайдером.
		/// </summary>
		public void SetQueryCodePage(DBConst.CodePages codePage)
		{
		}

		/// <summary>
		/// Executes any SQL command and return a first row of the resultset.<br/>
		/// Query must return a single value.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>A value of the single returned row or <b>null</b> if the query returned a single NULL value.</returns>
		public object GetScalar(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute+query);

			try
			{
                OleDbCommand command                    = OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText						= query;

				return command.ExecuteScalar();
			}
			catch(OleDbException e)
			{
				string msg								= OleDbBaseHelper.FormatError(e, query);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Executes a prepared SQL command with parameters and return a first row of the resultset.<br/>
		/// Query must return a single value.
		/// </summary>
		/// <param name="prepQuery">Query to execute.</param>
		/// <returns>A value of the single returned row or <b>null</b> if the query returned a single NULL value.</returns>
		public object GetScalar(PrepQuery prepQuery)
		{
			OleDbCommand command							= null;

			CheckAction(CultureStrings.ErrSQLExecute+prepQuery.QueryText);

			try
			{
				if(!this.preparedCmdList.ContainsKey(prepQuery))
				{
					AddAndPrepare(prepQuery);
				}
				command											= (OleDbCommand)this.preparedCmdList[prepQuery];
				OleDbBaseHelper.FillParamsValue(command.Parameters, prepQuery);

				return command.ExecuteScalar();
			}
			catch(OleDbException e)
			{
				string providerError							= OleDbBaseHelper.GetQueryForLog(command);
				string msg										= OleDbBaseHelper.FormatError(e, providerError);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}

		}

		/// <summary>
		/// Выполняет SQL-запрос и возвращает полученные записи
		/// </summary>
		/// <param name="query">SQL-запрос</param>
		/// <returns>DataTable c записями</returns>
		DataTable IMPDbCommandExecuter.GetDir(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute+query);

			try
			{
				DataTable dataTable			= new DataTable();
				OleDbCommand command		= OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText			= query;
				OleDbDataAdapter adapter	= new OleDbDataAdapter(command);
				adapter.FillSchema(dataTable, SchemaType.Source);
				adapter.Fill(dataTable);

				return dataTable;
			}
			catch(OleDbException e)
			{
				string msg					= OleDbBaseHelper.FormatError(e, query);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Выполняет подготовленный (prepared) SQL-запрос
		/// </summary>
		/// <param name="prepQuery">подготовленный запрос</param>
		/// <param name="needSchema">Присылать ли схему таблицы</param>
		/// <returns>DataTable c записями</returns>
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, bool needSchema)
		{
			return ((IMPDataBase)this).GetDir(prepQuery, needSchema);
		}

		/// <summary>
		/// Выполняет подготовленный (prepared) SQL-запрос
		/// </summary>
		/// <param name="prepQuery">подготовленный запрос</param>
		/// <param name="topCount">Максимальное количество возвращаемых записей</param>
		/// <returns>DataTable c записями</returns>
		DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
		{
			return ((IMPDataBase)this).GetDir(prepQuery, topCount);
		}


		/// <summary>
		/// Выполняет SQL-запрос без возврата записей (Insert, Update, Upsert, Delete)
		/// </summary>
		/// <param name="query">SQL-запрос</param>
		/// <returns>Количество обработанных записей</returns>
		public int ExecuteNonQuery(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute+query);

			try
			{
				OleDbCommand command					= OleDbBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText						= query;
				int modifyDirCount						= command.ExecuteNonQuery();

				return modifyDirCount;
			}
			catch(OleDbException e)
			{
				string msg								= OleDbBaseHelper.FormatError(e, query);
				Log.Write(e, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Выполняет подготовленный (prepared) SQL-запрос без возврата записей
		/// </summary>
		/// <param name="prepQuery">подготовленный запрос</param>
		/// <returns>Количество обработанных записей</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{
			OleDbCommand command							= null;

			CheckAction(CultureStrings.ErrSQLExecute+prepQuery.QueryText);

			try
			{
				if(!this.preparedCmdList.ContainsKey(prepQuery))
				{
					AddAndPrepare(prepQuery);
				}
				command											= (OleDbCommand)this.preparedCmdList[prepQuery];
				OleDbBaseHelper.FillParamsValue(command.Parameters, prepQuery);

				return command.ExecuteNonQuery();
			}
			catch(OleDbException e)
			{
				string providerError							= OleDbBaseHelper.GetQueryForLog(command);
				string msg										= OleDbBaseHelper.FormatError(e, providerError);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg, e);
			}
			catch(Exception e)
			{
				Log.Write(e, this);
				throw;
			}
		}


		/// <summary>
		/// Выполняет SQL-запрос и возвращает ссылку на открытый read stream. Формат записей как в методе GetDir
		/// </summary>
		/// <param name="query">текст запроса</param>
		/// <returns>Read stream with data</returns>
		public IMPDataBaseReadStream GetReadStream(string query)
		{
			DataTable tableSchema = null;
			return GetReadStream(query, out tableSchema);
		}
		
		/// <summary>
		/// Выполняет SQL-запрос и возвращает ссылку на открытый read stream. Формат записей как в методе GetDir
		/// </summary>
		/// <param name="query">текст запроса</param>
		/// <param name="tableSchema">схема таблицы</param>
		/// <returns>Read stream with data</returns>
		public IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema)
		{
			CheckAction(CultureStrings.ErrOpenRS);

			// The returned stream is this provider itself, so reading, finishing and the
			// one-open-stream rule are shared with the provider's own stream methods.
			tableSchema									= baseRS.Open(query, this.dbConnParam);
			return this;
		}
		
		/// <summary>
		/// Выполняет подготовленный (prepared) SQL-запрос и возвращает ссылку на открытый read stream. Формат записей как в методе GetDir
		/// </summary>
		/// <param name="prepQuery">текст запроса</param>
		/// <returns>Read stream with data</returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery)
		{
			DataTable tableSchema = null;
			return GetReadStream(prepQuery, out tableSchema);
		}
		
		/// <summary>
		/// Выполняет подготовленный (prepared) SQL-запрос и возвращает ссылку на открытый read stream. Формат записей как в методе GetDir
		/// </summary>
		/// <param name="prepQuery">текст запроса</param>
		/// <param name="tableSchema">схема таблицы </param>
		/// <returns>Read stream with data</returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema)
		{
			tableSchema		=				OpenReadStream(prepQuery);
			return this;
		}
		#endregion

		#region IMPDataBaseService Members
		///<summary>
		/// Создание БД не поддерживается данным провайдером
		///</summary>
		///<param name="param">Настройки БД</param>
		public void CreateDatabase(Hashtable param)
		{
			string msg									= CultureStrings.ErrCreateDatabaseNotSupported;
			Log.Write(msg, Log.MessageType.Error, this);
			throw new MPDbException(msg);
		}

		///<summary>
		/// Удаление БД не поддерживается данным провайдером
		///</summary>
		///<param name="param">Настройки БД</param>
		public void DeleteDatabase(Hashtable param)
		{
			string msg									= CultureStrings.ErrDeleteDatabaseNotSupported;
			Log.Write(msg, Log.MessageType.Error, this);
			throw new MPDbException(msg);
		}
		#endregion

		#region Private members
		/// <summary>
		/// Структура параметров подключения
		/// </summary>
		private ConnectionParam dbConnParam;

		/// <summary>
		/// Объект, реализующий поток чтения
		/// </summary>
		private DataBaseReadStream baseRS			= null;
		/// <summary>
		/// Объект, реализующий поток записи
		/// </summary>
		private DataBaseWriteStream baseWS			= null;
		/// <summary>
		/// Параметры текущего подключения
		/// </summary>
		private Hashtable dbParam			= null;
		/// <summary>
		/// Закрываем Streams
		/// </summary>
		private void CloseStreams()
		{
			if(IsReadStreamOpened())
				FinishReading();

			if(IsWriteStreamOpened())
				FinishWriting();
		}

		/// <summary>
		/// Return true if IO streams state is opened.
		/// </summary>
		private bool StreamIOMode					
		{
			get
			{ 
				return IsReadStreamOpened() || IsWriteStreamOpened(); 
			}
		}					

		/// <summary>
		/// Строит строку коннекта, заданную в настройках.
		/// </summary>
		private string BuildConnectionString(Hashtable conParam, bool usePool)
		{
			if( conParam.Count==0 )
			{
				string msg			= CultureStrings.ErrConnectionParam;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

			// Only a non-empty full connection string is accepted, and it is used verbatim;
			// usePool is not applied to it.
			if(conParam.ContainsKey(DBConst.fullConnection))
			{
				string connection	= (string)conParam[ DBConst.fullConnection ];
				connection			= connection.Trim();
				if(connection.Length>0)
				{
					return connection;
				}
			}
			
			throw new NotSupportedException(CultureStrings.FullConnectionSupportOnly);
		}

		/// <summary>
		/// Проверяет параметры установки соединения на полноту
		/// </summary>
		private void CheckConnParam(Hashtable conParam)
		{
			string absentParams			= "";

			if(!conParam.ContainsKey( DBConst.srvLocation ))
			{
				absentParams			+= DBConst.srvLocation+";";
			}
			if(!conParam.ContainsKey(DBConst.dbName))
			{
				absentParams			+= DBConst.dbName+";";
			}
			if(!conParam.ContainsKey(DBConst.login))
			{
				absentParams			+= DBConst.login+";";
			}
			if(!conParam.ContainsKey(DBConst.psw))
			{
				absentParams			+= DBConst.psw+";";
			}
			if(absentParams.Length>0)
			{
				string msg				= CultureStrings.ErrConnectionParamMissed+absentParams;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
		}

		/// <summary>
		/// Проверка соединения с БД
		/// </summary>
		/// <param name="errMsg">Начало сообщения об ошибке</param>
		private void CheckAction(string errMsg)
		{
			if( !IsOpened() )
			{
				string msg						= errMsg+CultureStrings.DBNotOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			// Ordinary commands are refused while either stream is open, because a stream keeps
			// the connection busy.
			if( IsReadStreamOpened() )
			{
				string msg						= errMsg+CultureStrings.RSAlreadyOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			if( IsWriteStreamOpened() )
			{
				string msg						= errMsg+CultureStrings.WSAlreadyOpen;
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}

		}
		/// <summary>
		/// Проверка соединения с БД и существования указанной таблицы
		/// </summary>
		/// <param name="errMsg">Начало сообщения об ошибке</param>
		/// <param name="dirName">Имя таблицы</param>
		private void CheckDirAction(string errMsg, string dirName)
		{
			CheckAction(errMsg);

			// Every directory operation therefore makes an extra schema round-trip to the server
			// before its own statement runs.
			if(!HasDir(dirName))
			{
				string msg						= string.Format(CultureStrings.DirAbsent, errMsg, dirName);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
		}

		/// <summary>
		/// Устанавливает транзакцию для подготовленных команд
		/// </summary>
		private void SetCmdTransacion(OleDbTransaction trans)
		{
			foreach( DictionaryEntry command in preparedCmdList )
			{
				((OleDbCommand)command.Value).Transaction	= trans;
			}
		}

		/// <summary>
		/// Очищает список подготовленных запросов
		/// </summary>
		private void ClearCommands()
		{
			this.preparedCmdList.Clear();
		}

		/// <summary>
		/// Таймаут команд данным провайдером не устанавливается
		/// </summary>
		private void SetCommandsTimeout(int timeout)
		{
		}

		/// <summary>
		/// Список подготовленных запросов
		/// </summary>
		private Hashtable preparedCmdList			= new Hashtable();
		/// <summary>
		/// Кэш с типами колонок таблиц
		/// </summary>
		private Dictionary<ColumnKey, BaseColTypeInfo> columnTypesCache	= new Dictionary<ColumnKey, BaseColTypeInfo>();

		/// <summary>
		/// Закрывает соединение. Если будет инициировано исключение, съедает его.
		/// </summary>
		private void ConnectionSafeClose()
		{
			try
			{
				if(dbConnParam.dbConn!=null)
				{
					dbConnParam.dbConn.Close();
				}
			}
			catch(Exception e)
			{
				QuaneRen.Globals.Log.Write(e, Log.MessageType.Warning, this);
				// If the first close fails it is tried once more; a second failure is only logged,
				// so Close goes on to clear its state.
				ConnectionSafeClose2();
			}
		}

		/// <summary>
		/// Повторная попытка закрыть соединение, исключение только записывается в журнал
		/// </summary>
		private void ConnectionSafeClose2()
		{
			try
			{
				if(dbConnParam.dbConn!=null)
				{
					dbConnParam.dbConn.Close();
				}
			}
			catch(Exception e)
			{
				QuaneRen.Globals.Log.Write(e, Log.MessageType.Warning, this);
			}
		}

		#endregion
	}
}
