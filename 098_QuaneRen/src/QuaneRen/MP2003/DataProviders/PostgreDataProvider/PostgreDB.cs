using System;
using System.Collections;
using System.Data;
using System.Text;
using Npgsql;

using PostgreDB;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

using QuaneRen.MP2003.DataProviders.PostgreDataProvider;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
	/// <summary>
	/// PostgreDB
	/// </summary>
	public class PostgreDB:RDMSCommon, 
		IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader,
		IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter,IMPDataBaseService
	{

		//DB connection params
		private ConnectionParam dbConnParam;

		//DataBaseReadStream object to providing db read stream operations
		private DataBaseReadStream baseRS;

		//DataBaseWriteStream object to providing db write stream operations
		private DataBaseWriteStream baseWS;


		private Npgsql.NpgsqlCommand cmdSysLog;
		private Npgsql.NpgsqlCommand cmdHasDir;
		private Npgsql.NpgsqlCommand cmdDBUserSchema;
		private Npgsql.NpgsqlCommand cmdDBSystemSchema;
		private Hashtable dbParam;
		
		//prepared sql queries
		private Hashtable preparedCmdList=new Hashtable();

		/// <summary>
		/// PostgreDB class constructor
		/// </summary>
		public PostgreDB() 
		{
			dbConnParam.inTransaction	=false;
			dbConnParam.dbConn			=null;
			dbConnParam.dbTrans			=null;

			baseRS						=new DataBaseReadStream();
			baseWS						=new DataBaseWriteStream();
		}

		/// <summary>
		/// PostgreDB databse connection open
		/// </summary>
		/// <param name="conParam">Connection parameters of PostgreDB</param>
		public void Open(Hashtable conParam) 
		{
			this.Open(conParam, true, true);
		}

		/// <summary>
		/// PostgreDB databse connection open
		/// </summary>
		/// <param name="conParam">Connection parameters of PostgreDB</param>
		/// <param name="usePool">If true use pool of connections</param>
		public void Open(Hashtable conParam, bool usePool) 
		{
			Open(conParam, usePool, true);
		}

		/// <summary>
		/// PostgreDB databse connection open
		/// </summary>
		/// <param name="conParam">Connection parameters of PostgreDB</param>
		/// <param name="usePool">If true use pool of connections</param>
		/// <param name="useSysLog">If true the syslog table is required and used</param>
		public void Open(Hashtable conParam, bool usePool, bool useSysLog) 
		{
			if (this.IsOpened()) 
			{
				string erMess=CultureStrings.ErrAlreadyConnected;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			try 
			{
					//remember to log syslog
				this.useSysLog=useSysLog;
					//get connection string
				string strCon=BuildConnectionString(conParam, usePool);
					//connecting
				dbConnParam.inTransaction=false;
				dbConnParam.dbConn=new Npgsql.NpgsqlConnection(strCon);
				dbConnParam.dbConn.Open();
					//create syslog and has_table commands
				ClearCommands();
				cmdHasDir=CreateHasDirCmd();
				if (useSysLog && !HasDir(SyncConst.SysLog.TableName)) 
				{
					string erMess=CultureStrings.ErrSyslogAbsent;
					Log.Write(erMess, Log.MessageType.Warning, this);
					throw new MPDbException(erMess);
				}
				if (useSysLog) 
				{
					cmdSysLog=CreateSysLogCmd();
				}

					//copy db parameters
				dbParam=CopyParam(conParam);
			}
			catch (NpgsqlException ex) 
			{
				ClearSysCommands();
				if (IsOpened()) 
				{
					dbConnParam.dbConn.Close();
					dbConnParam.dbConn.Dispose();
				}
				dbConnParam.dbConn=null;
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				ClearSysCommands();
				if (IsOpened()) 
				{
					dbConnParam.dbConn.Close();
					dbConnParam.dbConn.Dispose();
				}
				dbConnParam.dbConn=null;
				Log.Write(ex, this);
				throw;
			}
		}


		/// <summary>
		/// Close PostgreDB connection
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
					dbConnParam.dbConn.Dispose();
					ClearCommands();
				}
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			finally 
			{
				dbConnParam.dbConn =null;

				baseRS             =new DataBaseReadStream();
				baseWS             =new DataBaseWriteStream();

				dbParam            =null;
			}
		}

		/// <summary>
		/// Get connection parameters
		/// </summary>
		/// CAUTION: all values returned are strings
		public Hashtable DBParam { get { return dbParam; } }


		/// <summary>
		/// Begin transaction. Transaction will be opened with isolation level ReadCommitted.
		/// </summary>
		public void BeginTransaction() 
		{
			BeginTransaction(IsolationLevel.ReadCommitted);
		}

		/// <summary>
		/// Begin transaction with define isolation level
		/// </summary>
		/// <param name="isolationLevel"></param>
		public void BeginTransaction(IsolationLevel isolationLevel) 
		{
			if (!this.IsOpened()) 
			{
				string erMess=CultureStrings.ErrTransDBNotOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}

			if (this.InTransaction()) 
			{
				string erMess=CultureStrings.ErrTransAlreadyOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
						
			if (this.IsReadStreamOpened() && !baseRS.MarkRecordsAsRead) 
			{
				string erMess=CultureStrings.ErrTransRSOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}

			if (this.IsWriteStreamOpened()) 
			{
				string erMess=CultureStrings.ErrTransWSOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}

			try 
			{
				if((isolationLevel == IsolationLevel.ReadUncommitted) || (isolationLevel == IsolationLevel.Snapshot)) 
				{
					isolationLevel=IsolationLevel.ReadCommitted;
				}
				dbConnParam.dbTrans=dbConnParam.dbConn.BeginTransaction(isolationLevel);
				dbConnParam.inTransaction=true;

				if (baseRS.IsOpened() && baseRS.MarkRecordsAsRead) 
				{
					baseRS.SetConnectionParam(dbConnParam);
				}

				SetCmdTransacion(dbConnParam.dbTrans);
			}
			catch (NpgsqlException ex) 
			{
				dbConnParam.dbTrans=null;
				dbConnParam.inTransaction=false;
				SetCmdTransacion(null);
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				dbConnParam.dbTrans=null;
				dbConnParam.inTransaction=false;
				SetCmdTransacion(null);
				Log.Write(ex, this);
				throw;
			}
		}

		/// <summary>
		/// Commit/Rollback Transaction
		/// </summary>
		/// <param name="commitTrans">If true transaction committed, else rollbacked</param>
		public void EndTransaction(bool commitTrans) 
		{
			try 
			{
				if (!InTransaction() && !commitTrans)
					return;

				if (!InTransaction() && commitTrans) 
				{
					string erMess=CultureStrings.ErrCommit;
					Log.Write(erMess, Log.MessageType.Warning, this);
					throw new MPDbException(erMess);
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
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			finally 
			{
				dbConnParam.inTransaction=false;
				if (dbConnParam.dbTrans!=null) 
					dbConnParam.dbTrans.Dispose();
				dbConnParam.dbTrans=null;
				SetCmdTransacion(null);
			}
		}


		/// <summary>
		/// Update Dir
		/// </summary>
		/// <param name="tableSource"></param>
		/// <returns>Count of records</returns>
		public int UpdateDir(System.Data.DataTable tableSource) 
		{
			return UpdateDir(tableSource, null);
		}


		/// <summary>
		/// Update Dir
		/// </summary>
		/// <param name="tableSource"></param>
		/// <param name="fieldsToIgnore"></param>
		/// <returns>Count of records</returns>
		public int UpdateDir(System.Data.DataTable tableSource, Hashtable fieldsToIgnore) 
		{
			bool trans=false;
			int udirRecords=0;

			CheckDirAction(CultureStrings.ErrDirUpdate + tableSource.TableName, tableSource.TableName);
			try 
			{
				if (!InTransaction()) 
				{
					BeginTransaction();
					trans=true;
				}
				
				//Open write stream for the dir
				DataTable tableSchema=tableSource.Clone();
				OpenWriteStream(tableSchema);
				//write records
				udirRecords=WriteRecords(tableSource, fieldsToIgnore);
				//end
				FinishWriting();

				if (trans) 
				{
					EndTransaction(true);
				}
			}
			catch (NpgsqlException ex) 
			{
				if (trans) 
				{
					EndTransaction(false);
				}
				if (IsWriteStreamOpened())
					baseWS.Close();
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				if (trans) 
				{
					EndTransaction(false);
				}
				if (IsWriteStreamOpened())
					baseWS.Close();
				Log.Write(ex, this);
				throw;
			}
			return udirRecords;
		}

		/// <summary>
		/// Get table schema of directory
		/// </summary>
		/// <param name="dirName">Dir (table) name</param>
		/// <returns>Conataining table schema</returns>
		public System.Data.DataTable GetDirSchema(string dirName) 
		{
			CheckDirAction(CultureStrings.ErrSchemaRetrieve + dirName, dirName);

			try 
			{
				System.Data.DataTable tableSchema=new DataTable(dirName);

				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(this.dbConnParam))
				{
					cmd.CommandText="select * from "+dirName+" LIMIT 1";

					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					{
						tableSchema=PostgreBaseHelper.FillSchema(da, tableSchema, SchemaType.Source, dbConnParam.dbConn.Database);
						// IMP.2
						ClearUniqueColumns(tableSchema);

						// Allow Null
						RDMSCommon.SetAllowDBNull(tableSchema, true);

						
						return tableSchema;
					}
				}
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
		}



		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="dirName">Dir (table) name</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetDir(string dirName) 
		{
			return GetDir(dirName, "", "", "", false);
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="dirName">Dir (table) name</param>
		/// <param name="topCount">Max cout of rows. 0 = all rows</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetDir(string dirName, int topCount) 
		{
			return GetDir(dirName, topCount, "", "");
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="dirName">Dir (table) name</param>
		/// <param name="topCount">Max cout of rows. 0 = all rows</param>
		/// <param name="condWhere">Condition (reusable see GetDir(string dirName, string condWhere, string condOrder, string saleAreaID)</param>
		/// <param name="condOrder">Sorting (reusable see GetDir(string dirName, string condWhere, string condOrder, string saleAreaID)</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder) 
		{
			CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);

			try
			{
				string strQuery=PostgreBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, "", topCount);

				System.Data.DataTable table=new DataTable(dirName);

				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(this.dbConnParam))
				{
					cmd.CommandText=strQuery;

					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					{
						table=PostgreBaseHelper.FillSchema(da, table, SchemaType.Source, dbConnParam.dbConn.Database);

						// IMP.2
						ClearUniqueColumns(table);
						RDMSCommon.SetAllowDBNull(table, true);
						da.Fill(table);
					}

					foreach (DataColumn dc in table.Columns)
					{
						dc.ColumnName	= dc.ColumnName.ToUpper();
						dc.Caption		= dc.Caption.ToUpper();
					}

					return table;
				}		
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
				
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="dirName">Dir (table) name</param>
		/// <param name="condWhere">Condition</param>
		/// <param name="condOrder">Sorting</param>
		/// <param name="saleAreaID">ID of sale area</param>
		/// <param name="markRecordsAsRead">If true marks records in dir as read</param>
		/// <returns>DataTable</returns>
		/// IMP.2
		public System.Data.DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
		{
			bool trInside=false;
			CheckDirAction(CultureStrings.ErrDirRead + dirName, dirName);

			try
			{
				string strQuery=PostgreBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);

				if (!this.InTransaction() && markRecordsAsRead) 
				{
					this.BeginTransaction();
					trInside=true;
				}

				DataTable table=new DataTable(dirName);

				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(this.dbConnParam))
				{
					cmd.CommandText=strQuery;

					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					{
						table=PostgreBaseHelper.FillSchema(da, table, SchemaType.Source, dbConnParam.dbConn.Database);

						// IMP.2
						ClearUniqueColumns(table);
						RDMSCommon.SetAllowDBNull(table, true);
						da.Fill(table);
					}

					if (markRecordsAsRead) 
					{
						PostgreBaseHelper.MarkRecordsAsRead(table, dbConnParam, cmdDBUserSchema);
					}

					if (trInside) 
					{
						this.EndTransaction(true);
					}

					foreach (DataColumn dc in table.Columns)
					{
						dc.ColumnName	= dc.ColumnName.ToUpper();
						dc.Caption		= dc.Caption.ToUpper();
					}

					return table;
				}
			}
			catch (NpgsqlException ex) 
			{
				if (trInside) 
				{
					this.EndTransaction(false);
				}

				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				if (trInside) 
				{
					this.EndTransaction(false);
				}
				
				Log.Write(ex, this);
				throw;
			}
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="needSchema">If true fill schema</param>
		/// <returns>DataTable</returns>
		System.Data.DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema) 
		{
			return GetDir(prepQuery, needSchema, false);
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="topCount">Max cout of rows. 0 = all rows</param>
		/// <returns>DataTable</returns>
		System.Data.DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
		{
			OpenReadStream(prepQuery);
			try 
			{
				bool isEof;
				return ReadRecords(topCount == 0 ? int.MaxValue : topCount, out isEof);
			}
			finally 
			{
				FinishReading();
			}
		}

		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="needSchema">If true fill schema</param>
		/// <param name="topCount">Max cout of rows. 0 = all rows</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount) 
		{
			System.Data.DataTable table=OpenReadStream(prepQuery);
			this.FinishReading();
			
			table.PrimaryKey=new System.Data.DataColumn[0];
			ClearUniqueColumns(table);
			RDMSCommon.SetAllowDBNull(table, true);
			
			OpenReadStream(prepQuery, table);
			
			try 
			{
				bool isEof;
				return ReadRecords(topCount == 0 ? int.MaxValue : topCount, out isEof);
			}
			finally 
			{
				FinishReading();
			}
		}


		/// <summary>
		/// Modify a row of directory
		/// </summary>
		/// <param name="dirName">Directory name to modify</param>
		/// <param name="dirFields">Hashtable containing new field names and values (key - field name, value - field value string)</param>
		/// <param name="cond">Condition (required)</param>
		/// <returns>Number of modified rows</returns>
		public int ModifyDir(string dirName, Hashtable dirFields, string cond)
		{
			NpgsqlCommand	cmd=null;
					
			CheckDirAction(CultureStrings.ErrDirUpdate + dirName, dirName);

			try
			{
				cond=cond.Trim();
				
				StringBuilder query=new StringBuilder("update " + dirName + " SET ");

				if (dirFields.Count==0)
					throw new MPDbException( string.Format(CultureStrings.ErrDirUpdateFieldsEmpty, dirName) );

				short fnum=1;
				foreach (DictionaryEntry entry in dirFields)
				{
					string fieldName = (string) entry.Key;
					string fieldValue = (string) entry.Value;

					fieldName.Trim();

					if (fieldName.Length==0)
					{
						string erMess=string.Format(CultureStrings.ErrDirUpdateFieldNameEmpty, dirName);
						Log.Write(erMess, Log.MessageType.Warning, this);
						throw new MPDbException(erMess);
					}

					fieldValue=NormalizeValue(fieldValue);

					query.Append(fieldName + "=" + fieldValue);
					if (fnum < dirFields.Count) 
						query.Append(",");
					fnum++;
				}

				if (cond.Length>0)
					query.Append(" where "+cond);

								
				cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText=query.ToString();

				return cmd.ExecuteNonQuery();
			}
			catch (NpgsqlException e)
			{
				String userSQL="";
				if (cmd!=null)
					userSQL="SQL Query=\"" + cmd.CommandText +"\"";

				String erMess=PostgreBaseHelper.FormatError(e, userSQL);
				Log.Write(erMess, Log.MessageType.Warning, this);

				throw new MPDbException(erMess, e);
			}
			finally 
			{
				if (cmd!=null)
					cmd.Dispose();
			}
		}


		/// <summary>
		/// Determines whether the database dir exists.
		/// </summary>
		/// <param name="dirName">Name of checking dir</param>
		/// <returns>True if exsts</returns>
		public bool HasDir(string dirName) 
		{
			try 
			{
				dirName=dirName.ToLower();

				// Parameter :XXX
				((NpgsqlParameter)(cmdHasDir.Parameters[":DIRNAME"])).Value=dirName;

				int nCname=System.Convert.ToInt32(cmdHasDir.ExecuteScalar());

				if (nCname == 0) 
				{
					return false;
				}
				else 
				{
					return true;
				}
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
		}


		/// <summary>
		/// Delete all records in dir or marked as deleted records in dir
		/// </summary>
		/// <param name="dirName">Name of the directory to clear</param>
		/// <param name="deleteAll">If false deletes only marked records</param>
		/// <returns>Count of deleted records</returns>
		public int ClearDir(string dirName, bool deleteAll) 
		{
			NpgsqlCommand	cmd=null;

			CheckDirAction(CultureStrings.ErrDirClear+dirName, dirName);
			
			try 
			{
				int count=0;

				cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);

				if (deleteAll) 
				{
					cmd.CommandText="delete from "+dirName;
					count=cmd.ExecuteNonQuery();
				}
				else 
				{
					cmd.CommandText="delete from "+dirName+" where DELFLAG=1";
					count=cmd.ExecuteNonQuery();
				}
				return count;
			}
			catch (NpgsqlException ex) 
			{
				String userSQL="";
				if (cmd!=null)
					userSQL="SQL Query=\"" + cmd.CommandText +"\"";

				String erMess=PostgreBaseHelper.FormatError(ex, userSQL);
				Log.Write(erMess, Log.MessageType.Warning, this);

				throw new MPDbException(erMess, ex);
			}
			finally 
			{
				if (cmd!=null)
					cmd.Dispose();
			}
		}

		/// <summary>
		/// Delete records in dir according to condition "WHERE"
		/// </summary>
		/// <param name="dirName">Name of the directory to clear</param>
		/// <param name="condWhere">Condition</param>
		/// <returns>Count of deleted records</returns>
		public int ClearDir(string dirName, string condWhere) 
		{
			NpgsqlCommand	cmd=null;

			CheckDirAction(CultureStrings.ErrDirClear + dirName, dirName);

			try 
			{
				int count=0;

				cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);

				if (condWhere.Trim().Length==0) 
				{
					cmd.CommandText="delete from "+dirName;
					count=cmd.ExecuteNonQuery();
				}
				else 
				{
					cmd.CommandText="delete from "+dirName+" where "+condWhere;
					count=cmd.ExecuteNonQuery();
				}
				return count;
			}
			catch (NpgsqlException ex) 
			{
				String userSQL="";
				if (cmd!=null)
					userSQL="SQL Query=\"" + cmd.CommandText +"\"";

				String erMess=PostgreBaseHelper.FormatError(ex, userSQL);
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess, ex);
			}
			finally 
			{
				if (cmd!=null)
					cmd.Dispose();
			}
		}



		/// <summary>
		/// Delete records from DataTable
		/// </summary>
		/// <param name="dirToDel">DataTable containing records to delete</param>
		/// <param name="delMarked">If true deletes only marked records</param>
		/// <returns>Row count</returns>
		public int ClearDir(System.Data.DataTable dirToDel, bool delMarked) 
		{
			NpgsqlCommand cmd=null;
			bool trInside=false;
			int delRecordsCount=0;

			CheckDirAction(CultureStrings.ErrRecordsDel + dirToDel.TableName, dirToDel.TableName);
			try 
			{
				if (dirToDel.Rows.Count==0)
					return 0;

				string strQuery="select * from "+dirToDel.TableName+" LIMIT 1";

				// Command
				cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText=strQuery;

				// Table schema
				DataTable tableSchema=new DataTable(dirToDel.TableName);

				
				using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
				{
					tableSchema=PostgreBaseHelper.FillSchema(da, tableSchema, SchemaType.Source, dbConnParam.dbConn.Database);
				}
				

				if (tableSchema.PrimaryKey.Length==0) 
				{
					string erMess=CultureStrings.ErrRecordsDel + dirToDel.TableName + CultureStrings.ErrPKAbsent;

					Log.Write(erMess, Log.MessageType.Warning, this);
					throw new MPDbException(erMess);
				}
				
				// IMP 2004.09.22
				PostgreBaseHelper.CheckSchema(tableSchema, dirToDel);

				BaseColTypeInfo[] colTypeInfoAr=PostgreBaseHelper.FillColumnsType(dirToDel.TableName, dbConnParam);

				cmd.Parameters.Clear();
				NpgsqlParameterCollection pc=cmd.Parameters;

				DataColumn[] PKColumns=tableSchema.PrimaryKey;

				StringBuilder queryString=new StringBuilder("delete from  "+tableSchema.TableName+" where ");

				for (int i=0; i<PKColumns.Length; i++) 
				{
					if (i>0)
						queryString.Append(" and ");
					
					queryString.Append(PKColumns[i].ColumnName);
					queryString.Append("=:");
					queryString.Append(PKColumns[i].ColumnName);

					StringBuilder param=new StringBuilder(":");
					param.Append(PKColumns[i].ColumnName);

					BaseColTypeInfo tpInfo=colTypeInfoAr[PKColumns[i].Ordinal];

					int Cnt=PKColumns[i].MaxLength;
					if (Cnt <0) Cnt=0;

					NpgsqlParameter oraP = new NpgsqlParameter(param.ToString(), tpInfo.DataType, Cnt);

					if (tpInfo.hasPrecision) 
					{
						oraP.Precision= tpInfo.Precision;
						oraP.Scale    = tpInfo.Scale;
					}  

					pc.Add(oraP);
				}

				cmd.CommandText=queryString.ToString();

				cmd.Prepare();

				// Transaction
				if (!InTransaction()) 
				{
					BeginTransaction();

					cmd.Transaction=dbConnParam.dbTrans;

					trInside=true;
					
				}

				foreach(DataRow row in dirToDel.Rows) 
				{
					if (!delMarked || row.RowState==DataRowState.Deleted) 
					{
						for (int i=0; i< PKColumns.Length; i++) 
						{
							if (row.RowState==DataRowState.Deleted) 
							{
								cmd.Parameters[":"+PKColumns[i].ColumnName].Value=row[PKColumns[i].ColumnName, DataRowVersion.Original];
							}
							else 
							{
								cmd.Parameters[":"+PKColumns[i].ColumnName].Value=row[PKColumns[i].ColumnName];
							}
						}

						delRecordsCount+=cmd.ExecuteNonQuery();
					}
				}
				if (trInside) 
				{
					EndTransaction(true);
				}
				
				return delRecordsCount;
			}
			catch (NpgsqlException ex) 
			{

				if (trInside) 
				{
					EndTransaction(false);
				}

				String userSQL="";

				if (cmd!=null) 
				{					
					string Query=PostgreBaseHelper.GetQueryForLog(cmd);
					userSQL= PostgreBaseHelper.FormatError(ex, Query);
				}
				else 
					userSQL= PostgreBaseHelper.FormatError(ex);

				Log.Write(userSQL, Log.MessageType.Warning, this);
				throw new MPDbException(userSQL, ex);

			}
			catch(Exception ex) 
			{

				if (trInside) 
				{
					EndTransaction(false);
				}

				Log.Write(ex, this);
				
				throw;
			}
			finally 
			{
				if (cmd!=null)
					cmd.Dispose();
			}
		}



		/// <summary>
		/// Determines if database is in transaction
		/// </summary>
		/// <returns>Ttue if is in transaction</returns>
		public bool InTransaction() 
		{
			return dbConnParam.inTransaction;
		}

		/// <summary>
		/// Determines if Provider supports Stream I/O operations
		/// </summary>
		/// <returns>Always returns true</returns>
		public bool SupportsStreamIO() 
		{
			return true;
		}


		/// <summary>
		/// Determines if database is opened
		/// </summary>
		/// <returns>True if it is opened</returns>		
		public bool IsOpened() 
		{
			return (dbConnParam.dbConn!=null && dbConnParam.dbConn.State==ConnectionState.Open);
		}

		/// <summary>
		/// Get RDMS version
		/// </summary>
		/// <returns>Version</returns>
		public string GetRDMSVersion() 
		{
			try 
			{
				if (!this.IsOpened()) 
				{
					string erMess=CultureStrings.ErrDBVersion;
					Log.Write(erMess, Log.MessageType.Warning, this);
					throw new MPDbException(erMess);
				}
				return dbConnParam.dbConn.ServerVersion;
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
		}

		/// <summary>
		/// Gets RDMS name
		/// </summary>
		/// <returns>Name of RDMS</returns>
		public string GetRDMSName() 
		{
			return "dbPostgre";
		}


		/// <summary>
		/// It does nothing in PostgreDB
		/// </summary>
		/// <param name="timeout">Timeout (seconds)</param>
		public void SetTimeout(int timeout) 
		{

		}

		/// <summary>
		/// It always returns -1 in PostgreDB
		/// </summary>
		/// <returns></returns>
		public int GetTimeout() 
		{
			return -1;
		}

		/// <summary>
		/// By the name of RDMS defines the type of RDMS
		/// </summary>
		/// <returns>PostgreDB</returns>
		public DBType GetEngineType() 
		{
			return DBType.PostgreDB;
		}


		/// <summary>
		/// Save to table SyncConst.SysLog.TableName (see MP2003.Globals.Constants) syslog information.
		/// </summary>
		/// <param name="systemID">System ID</param>
		/// <param name="sAreaID">Sales area code</param>
		/// <param name="cashierID">Operator code</param>
		/// <param name="eventCode">Event code</param>
		/// <param name="eventData">Information (reusable see SyncConst.XXXX)</param>
		public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData) 
		{
			try 
			{
				if (!this.IsOpened()) 
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}

				this.CheckSysLog();

				NpgsqlParameterCollection pc=cmdSysLog.Parameters;
				int paramLen=((NpgsqlParameter)pc[":"+SyncConst.SysLog.EventData]).Size;
				if (eventData.Length > paramLen)
					eventData=eventData.Substring(0, paramLen);

				((NpgsqlParameter)pc[":"+SyncConst.SysLog.SystemID]).Value=systemID;
				((NpgsqlParameter)pc[":"+SyncConst.SysLog.SAreaID]).Value=sAreaID;
				((NpgsqlParameter)pc[":"+SyncConst.SysLog.CashierID]).Value=cashierID;
				((NpgsqlParameter)pc[":"+SyncConst.SysLog.EventCode]).Value=eventCode;
				((NpgsqlParameter)pc[":"+SyncConst.SysLog.EventData]).Value=eventData;
				((NpgsqlParameter)pc[":"+SyncConst.SysLog.EventTime]).Value=DateTimeHelper.ToLogDate(System.DateTime.Now);

				cmdSysLog.ExecuteScalar();

			}
			catch (NpgsqlException ex) 
			{
				throw new MPDbException(PostgreBaseHelper.FormatError(ex), ex);
			}

		}

		/// <summary>
		/// Save to table SyncConst.DataSyncLog.TableName (see MP2003.Globals.Constants) datasync information.
		/// </summary>
		/// <param name="systemID">System ID</param>
		/// <param name="eventCode">Event code of datasync</param>
		/// <param name="eventData">Information (reusable see SyncConst.XXXX)</param>
		public void SaveToDataSyncLog(int systemID, int eventCode, string eventData) 
		{
			NpgsqlCommand cmd=null;
			try 
			{
				if (!this.IsOpened()) 
				{
					throw new MPDbException(CultureStrings.ErrLogWrite);
				}

				cmd=dbConnParam.dbConn.CreateCommand();
				if (dbConnParam.inTransaction) 
				{
					cmd.Transaction=dbConnParam.dbTrans;
				}

				cmd.CommandText="select * from "+SyncConst.DataSyncLog.TableName+" LIMIT 1";
				DataTable dirSchema=new DataTable(SyncConst.DataSyncLog.TableName);
				
				
				using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd)) 
				{
					dirSchema=PostgreBaseHelper.FillSchema(da, dirSchema, SchemaType.Source, dbConnParam.dbConn.Database);
				}
				

				string sDateTime=DateTimeHelper.ToLogDate(DateTime.Now);
				int maxLenParam=dirSchema.Columns[SyncConst.DataSyncLog.EventData].MaxLength;

				eventData=NormalizeString(eventData, maxLenParam);

				cmd.CommandText=string.Format("insert into {0} ({1},{2},{3},{4}) values({5},:EVENTTIME,{6},:EVENTDATA)",
					SyncConst.DataSyncLog.TableName,
					SyncConst.DataSyncLog.SystemID,
					SyncConst.DataSyncLog.EventTime,
					SyncConst.DataSyncLog.SyncAction,
					SyncConst.DataSyncLog.EventData,
					systemID,
					eventCode);
				cmd.Parameters.Add(new NpgsqlParameter(":EVENTTIME", (object)sDateTime));
				cmd.Parameters.Add(new NpgsqlParameter(":EVENTDATA", (object)eventData));

				cmd.ExecuteScalar();
			}
			catch (NpgsqlException ex) 
			{
				throw new MPDbException(PostgreBaseHelper.FormatError(ex), ex);
			}
			finally 
			{
				if (cmd!=null)
					cmd.Dispose();
				if (cmd!=null)
					cmd.Connection=null;
			}
		}

		/// <summary>
		/// Gets instance of ISchemaProvider that is implemented for RDMS
		/// </summary>
		/// <returns>Instance of DBSchemaProvider</returns>
		public ISchemaProvider CreateSchemaProvider() 
		{
			return new SchemaProvider(this);
		}

		/// <summary>
		/// Open read stream for specified directory
		/// </summary>
		/// <param name="dirName">Dir name</param>
		/// <param name="condWhere">Where condition (can be empty)</param>
		/// <param name="condOrder">Order condition (can be empty)</param>
		/// <param name="saleAreaID">ID of sale area</param>
		/// <param name="markRecordsAsRead">If true marks records in dir as read</param>
		/// <returns>DataTable containing table schema</returns>
		/// IMP.2
		public System.Data.DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead) 
		{
			CheckDirAction(CultureStrings.ErrOpenRSForDir + dirName, dirName);

			return baseRS.Open(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead, dbConnParam, cmdDBUserSchema);
		}



		/// <summary>
		/// Open read stream for sql query
		/// </summary>
		/// <param name="prepQuery">Sql query</param>
		/// <returns>DataTable containing table schema</returns>
		public System.Data.DataTable OpenReadStream(PrepQuery prepQuery)
		{
			CheckAction(CultureStrings.ErrOpenRS);

			if (!preparedCmdList.ContainsKey(prepQuery))
				AddAndPrepare(prepQuery);

			NpgsqlCommand cmd=(NpgsqlCommand)preparedCmdList[prepQuery];
			PostgreBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

			return baseRS.Open(cmd, dbConnParam, cmdDBUserSchema);
		}



		/// <summary>
		/// Same with OpenReadStream(string query). Doesnot opens select query again.
		/// </summary>
		/// <param name="prepQuery">Sql query</param>
		/// <param name="tableSchema">Table schema of query</param>
		public void OpenReadStream(PrepQuery prepQuery, System.Data.DataTable tableSchema)
		{
			CheckAction(CultureStrings.ErrOpenRS);
			
			if (!preparedCmdList.ContainsKey(prepQuery))
				AddAndPrepare(prepQuery);

			NpgsqlCommand cmd=(NpgsqlCommand)preparedCmdList[prepQuery];

			PostgreBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

			baseRS.Open(cmd, dbConnParam, cmdDBUserSchema, tableSchema);
		}





		/// <summary>
		/// Finish reading (close read stream)
		/// </summary>
		public void FinishReading()
		{
			baseRS.Close();
		}


		/// <summary>
		/// Read available dir records from read stream.
		/// Throws if the stream is not opened.
		/// </summary>
		/// <param name="maxRecCount">Count of maximum records to read (if more records present they will not be read). If zero or below - all</param>
		/// <param name="isEof">Indicate of end of stream.</param>
		/// <returns>DataTable, containing records</returns>
		public System.Data.DataTable ReadRecords(int maxRecCount, out bool isEof) 
		{
			if (!IsReadStreamOpened()) 
			{
				string erMess=CultureStrings.ErrRSNotOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			return baseRS.ReadRecords(maxRecCount, out isEof);
		}


		
		/// <summary>
		/// Determines if read stream in opened
		/// </summary>
		/// <returns>True if is opened</returns>
		public bool IsReadStreamOpened() 
		{
			return baseRS.IsOpened();
		}


		/// <summary>
		/// End the writing
		/// </summary>
		public void FinishWriting()
		{
			baseWS.Close();
		}


		/// <summary>
		/// Write records to the open stream
		/// </summary>
		/// <param name="tableSource">Holds records to write</param>
		/// <returns>Number of modified records</returns>
		public int WriteRecords(System.Data.DataTable tableSource) 
		{
			return WriteRecords(tableSource, null);
		}


		/// <summary>
		/// Write records to the open stream
		/// </summary>
		/// <param name="tableSource">Holds records to write</param>
		/// <param name="fieldsToIgnore">Fields to ignore when write</param>
		/// <param name="proceedDelflag">If true proceed records with delflag=1 while write stream</param>
		/// <returns>Number of modified records</returns>
		/// IMP.2
		public int WriteRecords(System.Data.DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag) 
		{
			if (!IsWriteStreamOpened()) 
			{
				string erMess=string.Format(CultureStrings.ErrWSDirWrite, tableSource.TableName);
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			return baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
		}

		/// <summary>
		/// Write records (delflag=0) to the open stream
		/// </summary>
		/// <param name="tableSource">Holds records to write</param>
		/// <param name="fieldsToIgnore">Fields to ignore when write</param>
		/// <returns>Number of modified records</returns>
		public int WriteRecords(System.Data.DataTable tableSource, Hashtable fieldsToIgnore) 
		{
			return WriteRecords(tableSource, fieldsToIgnore, false);
		}


		/// <summary>
		/// Open dir for writing according to schema
		/// </summary>
		/// <param name="tableSchema">Schema of the dir to open for writing</param>
		public void OpenWriteStream(System.Data.DataTable tableSchema) 
		{
			CheckDirAction(CultureStrings.ErrOpenWS + tableSchema.TableName, tableSchema.TableName);

			baseWS.Open(tableSchema, dbConnParam, cmdDBUserSchema);
		}


		/// <summary>
		/// Determine if stream in opened
		/// </summary>
		/// <returns>true if opened</returns>
		public bool IsWriteStreamOpened() 
		{
			return baseWS.IsOpened();
		}

		/// <summary>
		/// Just for PostgreDB. Keys syncronization
		/// </summary>
		public void SyncKeys() 
		{
			CheckAction(CultureStrings.ErrPKSync);
			if (!HasDir(DBConst.PkHolder.TableName)) 
			{
				string erMess=string.Format(CultureStrings.ErrPKSyncTableAbsent, DBConst.PkHolder.TableName);
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (InTransaction()) 
			{
				string erMess=CultureStrings.ErrPKSyncTransOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			try 
			{
				this.BeginTransaction(IsolationLevel.Serializable);
				using (NpgsqlCommand cmdTable=PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					string strPKHolderQuery="select * from "+DBConst.PkHolder.TableName;
					cmdTable.CommandText=strPKHolderQuery;
					DataTable dirSchemaPKHolder=new DataTable(DBConst.PkHolder.TableName);

					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmdTable))
					{
						dirSchemaPKHolder=PostgreBaseHelper.FillSchema(da, dirSchemaPKHolder, SchemaType.Source, dbConnParam.dbConn.Database);
						ClearUniqueColumns(dirSchemaPKHolder);
						RDMSCommon.SetAllowDBNull(dirSchemaPKHolder, true);
						da.Fill(dirSchemaPKHolder);
					}
				
					DataTable PKHolderTable=dirSchemaPKHolder;

					// For each directory
					if (PKHolderTable.Rows.Count==0)
					{
						this.EndTransaction(true);
						return;
					}

					// For each directory with PK
					foreach(DataRow row in PKHolderTable.Rows) 
					{
						string pkTableName=(System.String)row[DBConst.PkHolder.pkTableName];
						string pkFieldName=(System.String)row[DBConst.PkHolder.pkFieldName];

						if (!HasDir(pkTableName)) 
						{
							// The dir doesn't exist
							Log.Write(string.Format(CultureStrings.ErrPKSyncTableAbsent, pkTableName), Log.MessageType.Debug, this);
							continue;
						}

						cmdTable.CommandText="select * from "+pkTableName+" LIMIT 1";
						System.Data.DataTable pkDir=new DataTable(pkTableName);

						using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmdTable))
						{
							pkDir=PostgreBaseHelper.FillSchema(da, pkDir, SchemaType.Source, dbConnParam.dbConn.Database);
						}

						DataColumn pkFieldColumn=null;
						foreach (DataColumn col in pkDir.Columns) 
						{
							if (0==string.Compare(col.ColumnName, pkFieldName, true)) 
							{
								pkFieldColumn=col;
								break;
							}
						}
						// The dir hasn't got such field
						if (pkFieldColumn==null) 
						{
							Log.Write(string.Format(CultureStrings.ErrPKSyncColNotFound, pkTableName, pkFieldName), Log.MessageType.Debug, this);
							continue;
						}

						Type fldType=pkFieldColumn.DataType;
						// Is the line of digits?
						if (!IsNumeric(fldType)) 
						{
							Log.Write(string.Format(CultureStrings.ErrPKSyncColTypeInvalid, pkTableName, pkFieldName, fldType.ToString()), Log.MessageType.Debug, this);
							continue;
						}

						// select max
						cmdTable.CommandText="select max("+pkFieldColumn.ColumnName+") from "+pkTableName;
						object oMaxValue=cmdTable.ExecuteScalar();

						long maxKey=0;
						if (!(oMaxValue is System.DBNull)) 
						{
							maxKey=Convert.ToInt64(oMaxValue);
						}
						cmdTable.CommandText=string.Format("update {0} set {1}={2} where {3}='{4}' and {5}='{6}' and {1}<{2}", DBConst.PkHolder.TableName, DBConst.PkHolder.lastPK, maxKey, DBConst.PkHolder.pkTableName, pkTableName, DBConst.PkHolder.pkFieldName, pkFieldName);
						cmdTable.ExecuteNonQuery();
					}

					this.EndTransaction(true);
				}
			}
			catch (NpgsqlException ex) 
			{
				this.EndTransaction(false);
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				this.EndTransaction(false);
				Log.Write(ex, this);
				throw;
			}
		}

		/// <summary>
		/// Just for PostgreDB. Reserves keys for field in table.
		/// </summary>
		/// <param name="tableName">Name of the table</param>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="count">Number of keys to reserve</param>
		/// <returns>Reserved keys</returns>
		public int[] ReservePK(string tableName, string fieldName, int count) 
		{
			CheckAction(CultureStrings.ErrPKReserve);
			if (!HasDir(DBConst.PkHolder.TableName)) 
			{
				string erMess=string.Format(CultureStrings.ErrPKReserveTableAbsent, DBConst.PkHolder.TableName);
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (InTransaction()) 
			{
				string erMess=CultureStrings.ErrPKReserveTransOpened;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (count<1) 
			{
				string erMess=CultureStrings.ErrPKReserveNumZerro;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			try 
			{
				this.BeginTransaction();
				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					cmd.CommandText=string.Format("update {0} set {1}={1}+{2} where {3}=:PKTABLE and {4}=:PKFIELD", 
						DBConst.PkHolder.TableName, 
						DBConst.PkHolder.lastPK, 
						count, 
						DBConst.PkHolder.pkTableName, 
						DBConst.PkHolder.pkFieldName);
					// IMP.2
					cmd.CommandText=cmd.CommandText.ToUpper();
					cmd.Parameters.Add(new NpgsqlParameter(":PKTABLE", (object)(tableName ?? "").ToUpper()));
					cmd.Parameters.Add(new NpgsqlParameter(":PKFIELD", (object)(fieldName ?? "").ToUpper()));
					cmd.ExecuteNonQuery();

					cmd.CommandText=string.Format("select * from {0} where {1}=:PKTABLE and {2}=:PKFIELD", 
						DBConst.PkHolder.TableName, 
						DBConst.PkHolder.pkTableName, 
						DBConst.PkHolder.pkFieldName);
					// IMP.2
					cmd.CommandText=cmd.CommandText.ToUpper();

					DataTable tab=new DataTable(DBConst.PkHolder.TableName);
					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					{
						da.Fill(tab);
					}

					if (tab.Rows.Count==0) 
					{
						string erMess=string.Format(CultureStrings.ErrPKReserveColNotFound, tableName, fieldName, DBConst.PkHolder.TableName);
						Log.Write(erMess, Log.MessageType.Warning, this);
						throw new MPDbException(erMess);
					}
					int[] keys=new int[count];
					int firstKey=System.Convert.ToInt32(tab.Rows[0][DBConst.PkHolder.lastPK])-count+1;
					for (int i=0; i<count; i++) 
					{
						keys[i]=firstKey+i;
					}
					this.EndTransaction(true);
					return keys;
				}
			}
			catch (NpgsqlException ex) 
			{
				this.EndTransaction(false);
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
			catch(Exception ex) 
			{
				this.EndTransaction(false);
				Log.Write(ex, this);
				throw;
			}
		}

		/// <summary>
		/// Just for PostgreDB. Reserves one keye for field in table.
		/// </summary>
		/// <param name="tableName">Name of the table</param>
		/// <param name="fieldName">Name of the field</param>
		/// <returns>Reserved key</returns>
		public int ReservePK(string tableName, string fieldName) 
		{
			return ReservePK(tableName, fieldName, 1)[0];
		}


		/// <summary>
		/// Add and prepare SQL query
		/// </summary>
		/// <param name="prepQuery">Query to prepare</param>
		public void AddAndPrepare(PrepQuery prepQuery) 
		{
			AddAndPrepare(prepQuery, false);
		}


		/// <summary>
		/// Set codepage for sql queries
		/// </summary>
		/// <param name="codePage">One of the next values DBConst.CodePages.Default, DBConst.CodePages.Rus_866, DBConst.CodePages.Rus_1251, DBConst.CodePages.Unicode</param>
		public void SetQueryCodePage(DBConst.CodePages codePage) 
		{
		}



		/// <summary>
		/// Gets the first column of the first row in the result set.
		/// </summary>
		/// <param name="query">User query</param>
		/// <returns>Value of first column of the first row</returns>
		public object GetScalar(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);

			try 
			{
				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam)) 
				{
					cmd.CommandText=query;
					return cmd.ExecuteScalar();
				}
			}
			catch (NpgsqlException ex) 
			{
				String userSQL=PostgreBaseHelper.FormatError(ex, query);
				Log.Write(ex, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}


		/// <summary>
		/// Gets the first column of the first row in the result set.
		/// </summary>
		/// <param name="prepQuery">Prepared sql query</param>
		/// <returns>Value of first column of the first row</returns>
		public object GetScalar(PrepQuery prepQuery)
		{

			NpgsqlCommand cmd=null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			
			try 
			{
				if (!preparedCmdList.ContainsKey(prepQuery))
					AddAndPrepare(prepQuery);

				cmd=(NpgsqlCommand)preparedCmdList[prepQuery];

				PostgreBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

				return cmd.ExecuteScalar();
			}
			catch (NpgsqlException ex) 
			{
				string Query=PostgreBaseHelper.GetQueryForLog(cmd);

				string userSQL=PostgreBaseHelper.FormatError(ex, Query);
				Log.Write(userSQL, Log.MessageType.Warning, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}


		/// <summary>
		/// Get dir by user query
		/// </summary>
		/// <param name="query">User query</param>
		/// <returns>DataTable</returns>
		System.Data.DataTable IMPDbCommandExecuter.GetDir(string query) 
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);
			
			try
			{
				System.Data.DataTable table=new DataTable();

				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam)) 
				{
					cmd.CommandText=query;

					using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
					{
						table=PostgreBaseHelper.FillSchema(da, table, SchemaType.Source, query, dbConnParam.dbConn.Database);

						// IMP.2
						ClearUniqueColumns(table);
						RDMSCommon.SetAllowDBNull(table, true);
						da.Fill(table);
					}

					foreach (DataColumn dc in table.Columns)
					{
						dc.ColumnName	= dc.ColumnName.ToUpper();
						dc.Caption		= dc.Caption.ToUpper();
					}

					return table;
				}
			}
			catch (NpgsqlException ex) 
			{
				String userSQL=PostgreBaseHelper.FormatError(ex, query);
				Log.Write(ex, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}



		/// <summary>
		/// Get dir
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="needSchema">If true fill schema</param>
		/// <returns>DataTable</returns>
		public System.Data.DataTable GetDir(PrepQuery prepQuery, bool needSchema)
		{
			return ((IMPDataBase)this).GetDir(prepQuery, needSchema);
		}


		/// <summary>
		/// Get dir with limit topCount
		/// </summary>
		/// <param name="prepQuery">Prepared query</param>
		/// <param name="topCount"></param>
		/// <returns>DataTable</returns>
		System.Data.DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount) 
		{
			return ((IMPDataBase)this).GetDir(prepQuery, topCount);
		}


		/// <summary>
		/// Executes the query (for sql INSERT, UPDATE, DELETE statements)
		/// </summary>
		/// <param name="query">User query</param>
		/// <returns>The number of rows affected. If the statement is neither an INSERT, UPDATE, or DELETE statement, the returned value \ is -1</returns>
		public int ExecuteNonQuery(string query)
		{
			CheckAction(CultureStrings.ErrSQLExecute + query);

			try
			{
				using (NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam)) 
				{
					cmd.CommandText=query;
					return cmd.ExecuteNonQuery();
				}
			}
			catch (NpgsqlException ex) 
			{
				String userSQL=PostgreBaseHelper.FormatError(ex, query);
				Log.Write(ex, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}



		/// <summary>
		/// Executes the query (for sql INSERT, UPDATE, DELETE statements)
		/// </summary>
		/// <param name="prepQuery">Prepared sql query</param>
		/// <returns>The number of rows affected. If the statement is neither an INSERT, UPDATE, or DELETE statement, the returned value \ is -1</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{

			NpgsqlCommand cmd=null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			
			try 
			{
				if (!preparedCmdList.ContainsKey(prepQuery))
					AddAndPrepare(prepQuery);

				cmd=(NpgsqlCommand)preparedCmdList[prepQuery];

				PostgreBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

				return cmd.ExecuteNonQuery();
			}
			catch (NpgsqlException ex) 
			{
				string Query=PostgreBaseHelper.GetQueryForLog(cmd);

				string userSQL=PostgreBaseHelper.FormatError(ex, Query);
				Log.Write(userSQL, Log.MessageType.Warning, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}


		/// <summary>
		/// Open read stream for the sql query
		/// </summary>
		/// <param name="query">Sql query</param>
		/// <returns>Read stream</returns>
		public IMPDataBaseReadStream GetReadStream(string query) 
		{
			DataTable tableSchema=null;
			return GetReadStream(query, out tableSchema);
		}

		/// <summary>
		/// Open read stream for the sql query
		/// </summary>
		/// <param name="query">Sql query</param>
		/// <param name="tableSchema">Table schema of query</param>
		/// <returns>Read stream</returns>
		public IMPDataBaseReadStream GetReadStream(string query, out System.Data.DataTable tableSchema) 
		{
			CheckAction(CultureStrings.ErrOpenRS);

			tableSchema=baseRS.Open(query, dbConnParam, cmdDBUserSchema);
				
			return this;
		}



		/// <summary>
		/// Open read stream for the prepared query
		/// </summary>
		/// <param name="prepQuery"></param>
		/// <returns></returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery) 
		{
			DataTable tableSchema=null;
			return GetReadStream(prepQuery, out tableSchema);
		}



		/// <summary>
		/// Open read stream for the prepared query
		/// </summary>
		/// <param name="prepQuery"></param>
		/// <param name="tableSchema"></param>
		/// <returns></returns>
		public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out System.Data.DataTable tableSchema) 
		{
			tableSchema=OpenReadStream(prepQuery);
				
			return this;
		}




		/// <summary>
		/// Creating databases is not supported in PostgreDB.
		/// </summary>
		/// <param name="param">Database params (dbName, login, psw)</param>
		public void CreateDatabase(Hashtable param) 
		{
			string erMess=CultureStrings.ErrCreateDatabaseNotSupported;
			Log.Write(erMess, Log.MessageType.Warning, this);
			throw new MPDbException(erMess);
		}


		/// <summary>
		/// Deleting databases is not supported in PostgreDB.
		/// </summary>
		/// <param name="param">Database params (dbName, login, psw)</param>
		public void DeleteDatabase(Hashtable param) 
		{
			string erMess=CultureStrings.ErrDeleteDatabaseNotSupported;
			Log.Write(erMess, Log.MessageType.Warning, this);
			throw new MPDbException(erMess);
		}




		//------------------------------------Private methods------------------------------------

		internal void AddAndPrepare(PrepQuery prepQuery, bool isSystemDirQuery) 
		{
			try 
			{
				CheckAction(CultureStrings.ErrPrepQuery);

				if (preparedCmdList.ContainsKey(prepQuery))
					return;

				NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText=prepQuery.QueryText.Replace(QueryParam.ParamsPref, ':');

				if (isSystemDirQuery) 
				{
					PostgreBaseHelper.FillParameterCollection(cmd.Parameters, prepQuery, dbConnParam);
				}
				else 
				{
					PostgreBaseHelper.FillParameterCollection(cmd.Parameters, prepQuery, dbConnParam);
				}

				if (cmd.Parameters.Count > 0)
					cmd.Prepare();
				preparedCmdList[prepQuery]=cmd;
			}
			catch (NpgsqlException ex) 
			{
				String erMess=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(erMess, ex);
			}
		}

		
		internal System.Data.DataTable GetDir(PrepQuery prepQuery, bool needSchema, bool isSystemDirQuery) 
		{

			NpgsqlCommand cmd=null;
			CheckAction(CultureStrings.ErrSQLExecute + prepQuery.QueryText);
			
			try 
			{
				if (!preparedCmdList.ContainsKey(prepQuery))
					AddAndPrepare(prepQuery, isSystemDirQuery);

				cmd=(NpgsqlCommand)preparedCmdList[prepQuery];

				PostgreBaseHelper.FillParamsValue(cmd.Parameters, prepQuery);

				DataTable table=new DataTable();

				if (needSchema) 
				{
					using (NpgsqlCommand cmdSchema=PostgreBaseHelper.CreateNewCommand(this.dbConnParam)) 
					{
						cmdSchema.CommandText=cmd.CommandText;

						if (isSystemDirQuery) 
						{
							PostgreBaseHelper.FillParameterCollection(cmdSchema.Parameters, prepQuery, dbConnParam);
						}
						else 
						{
							PostgreBaseHelper.FillParameterCollection(cmdSchema.Parameters, prepQuery, dbConnParam);
						}
						PostgreBaseHelper.FillParamsValue(cmdSchema.Parameters, prepQuery);
						
						using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmdSchema))
						{
							table=PostgreBaseHelper.FillSchema(da, table, SchemaType.Source, cmd.CommandText, dbConnParam.dbConn.Database);
							RDMSCommon.ClearUniqueColumns(table);
							RDMSCommon.SetAllowDBNull(table, true);
						}
					}
				}

				using (NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
				{
					da.Fill(table);
				}

				return table;
			}
			catch (NpgsqlException ex) 
			{
				string Query=PostgreBaseHelper.GetQueryForLog(cmd);

				string userSQL=PostgreBaseHelper.FormatError(ex, Query);
				Log.Write(userSQL, Log.MessageType.Warning, this);
				throw new MPDbException(userSQL, ex);
			}
			catch(Exception ex) 
			{
				Log.Write(ex, this);
				throw;
			}
		}



		/// <summary>
		/// Close read and write streams
		/// </summary>
		private void CloseStreams() 
		{
			if (this.IsReadStreamOpened()) 
			{
				FinishReading();
			}

			if (this.IsWriteStreamOpened()) 
			{
				FinishWriting();
			}
		}

		private bool StreamIOMode 
		{
			get 
			{
				return this.IsReadStreamOpened() || this.IsWriteStreamOpened();
			}
		}

		private string BuildConnectionString(Hashtable conParam, bool usePool) 
		{
			if (conParam.Count==0) 
			{
				string erMess=CultureStrings.ErrConnectionParam;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (conParam.ContainsKey(DBConst.fullConnection))
			{
				string res=(string)conParam[DBConst.fullConnection];
				res=res.Trim();
				if (res.Length>0)
					return res;
			}
			string[] saSrvPort={"", "5432"};
			CheckConnParam(conParam);
			conParam[DBConst.srvLocation].ToString().Replace(" ", "").Split(':').CopyTo(saSrvPort, 0);

			//DBC.Server - максимальное пулинг по умолчанию
			string maxPoolSize="100";
			int maxPoolSizeTemp;
			if( conParam.ContainsKey(DBConst.maxPoolSize) &&
				!String.IsNullOrEmpty(conParam[DBConst.maxPoolSize].ToString()) &&
				Int32.TryParse(conParam[DBConst.maxPoolSize].ToString(), out maxPoolSizeTemp))
			{
				maxPoolSize = conParam[DBConst.maxPoolSize].ToString();
			}

			return string.Format("User ID={1}; Password=\"{2}\"; Database={0}; Pooling=true; MINPOOLSIZE = 1; MAXPOOLSIZE = {6}; Host = {3}; Port = {4}; COMMANDTIMEOUT = 0;", conParam[DBConst.dbName], conParam[DBConst.login], Convert.ToString(conParam[DBConst.psw]).Replace("\"", "\"\""), saSrvPort[0], saSrvPort[1], usePool, maxPoolSize);
		}


		private void CheckConnParam(Hashtable conParam) 
		{
			string sMess="";
			if (!conParam.ContainsKey(DBConst.srvLocation))
				sMess=sMess+DBConst.srvLocation+";";
			if (!conParam.ContainsKey(DBConst.dbName))
				sMess=sMess+DBConst.dbName+";";
			if (!conParam.ContainsKey(DBConst.login))
				sMess=sMess+DBConst.login+";";
			if (!conParam.ContainsKey(DBConst.psw))
				sMess=sMess+DBConst.psw+";";
			if (sMess.Length>0) 
			{
				string erMess=CultureStrings.ErrConnectionParamMissed + sMess;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
		}

		private void CheckAction(string errMsg)
		{
			if (!this.IsOpened()) 
			{
				string erMess=errMsg + CultureStrings.DBNotOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (this.IsReadStreamOpened()) 
			{
				string erMess=errMsg + CultureStrings.RSAlreadyOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
			if (this.IsWriteStreamOpened()) 
			{
				string erMess=errMsg + CultureStrings.WSAlreadyOpen;
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
		}

		private void CheckDirAction(string errMsg, string dirName)
		{
			CheckAction(errMsg);
			if (!this.HasDir(dirName)) 
			{
				string erMess=string.Format(CultureStrings.DirAbsent, errMsg, dirName);
				Log.Write(erMess, Log.MessageType.Warning, this);
				throw new MPDbException(erMess);
			}
		}

		private void SetCmdTransacion(NpgsqlTransaction trans) 
		{
			if (cmdSysLog!=null) 
			{
				cmdSysLog.Transaction=trans;
			}
			if (cmdHasDir!=null) 
			{
				cmdHasDir.Transaction=trans;
			}
			if (cmdDBUserSchema!=null) 
			{
				cmdDBUserSchema.Transaction=trans;
			}
			if (cmdDBSystemSchema!=null) 
			{
				cmdDBSystemSchema.Transaction=trans;
			}

			foreach (DictionaryEntry de in preparedCmdList)
			{
				((NpgsqlCommand)(de.Value)).Transaction=trans;
			}
		}

		private NpgsqlCommand CreateSysLogCmd() 
		{
			try 
			{
				NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText="select * from "+SyncConst.SysLog.TableName+" LIMIT 1";
				DataTable dirSchema=new DataTable(SyncConst.SysLog.TableName);

				using (NpgsqlDataAdapter da1=new NpgsqlDataAdapter(cmd))
				{
					dirSchema=PostgreBaseHelper.FillSchema(da1, dirSchema, SchemaType.Source, dbConnParam.dbConn.Database);
				}

				int maxLenParam     =dirSchema.Columns[SyncConst.SysLog.EventData].MaxLength;
				int maxLenSysLogDate=dirSchema.Columns[SyncConst.SysLog.EventTime].MaxLength;
				cmd.CommandText=string.Format(
				 "insert into {0} ({1},{2},{3},{4},{5},{6},{7},{8}) values(:{1},:{2},:{3},:{4},:{5},:{6},0,0)", 
					SyncConst.SysLog.TableName,
					SyncConst.SysLog.SystemID, 
					SyncConst.SysLog.SAreaID, 
					SyncConst.SysLog.CashierID, 
					SyncConst.SysLog.EventTime,
					SyncConst.SysLog.EventCode,
					SyncConst.SysLog.EventData,
					SyncConst.DelFlagField, 
					SyncConst.UpdateNumField);
				NpgsqlParameterCollection pc=cmd.Parameters;
				pc.Add(":"+SyncConst.SysLog.SystemID,  NpgsqlTypes.NpgsqlDbType.Integer);
				pc.Add(":"+SyncConst.SysLog.SAreaID,   NpgsqlTypes.NpgsqlDbType.Integer);
				pc.Add(":"+SyncConst.SysLog.CashierID, NpgsqlTypes.NpgsqlDbType.Integer);
				pc.Add(":"+SyncConst.SysLog.EventTime, NpgsqlTypes.NpgsqlDbType.Varchar,  maxLenSysLogDate);
				pc.Add(":"+SyncConst.SysLog.EventCode, NpgsqlTypes.NpgsqlDbType.Integer);
				pc.Add(":"+SyncConst.SysLog.EventData, NpgsqlTypes.NpgsqlDbType.Varchar,  maxLenParam);

				cmd.Prepare();
				return cmd;
			}
			catch (NpgsqlException ex) 
			{
				throw new MPDbException(PostgreBaseHelper.FormatError(ex), ex);
			}
		}


		private NpgsqlCommand CreateHasDirCmd() 
		{
			try 
			{
				NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);
				
				cmd.CommandText=string.Format("select count(*) from information_schema.tables "+
					"where table_name = :dirName and table_catalog=lower('{0}')", dbConnParam.dbConn.Database);
				
				NpgsqlParameter Param=new NpgsqlParameter(":DIRNAME", NpgsqlTypes.NpgsqlDbType.Varchar, 256);

				cmd.Parameters.Add(Param);
				cmd.Prepare();
				return cmd;
			}
			catch (NpgsqlException ex) 
			{

				string userSQL=PostgreBaseHelper.FormatError(ex);

				Log.Write(ex, this);

				throw new MPDbException(userSQL, ex);
			}
		}



		/// <summary>
		/// Get NpgsqlCommand
		/// </summary>
		/// <param name="isSystemSchema"></param>
		/// <returns></returns>
		private NpgsqlCommand CreateDBSchemaCmd(bool isSystemSchema) 
		{
			try 
			{
				NpgsqlCommand cmd=PostgreBaseHelper.CreateNewCommand(dbConnParam);
				if (isSystemSchema) 
				{
					cmd.CommandText="select table_name from all_tab_columns";
				}
				else 
				{
					cmd.CommandText="select table_name from user_tab_columns";
				}

				DataTable dirSchema=new DataTable(SyncConst.SysLog.TableName);

				using(NpgsqlDataAdapter da=new NpgsqlDataAdapter(cmd))
				{
					dirSchema=PostgreBaseHelper.FillSchema(da, dirSchema, SchemaType.Source, dbConnParam.dbConn.Database);
				}

				int maxLenTableName =dirSchema.Columns["TABLE_NAME"].MaxLength;
				if (isSystemSchema) 
				{
					cmd.CommandText="select * from all_tab_columns where table_name=:TABLE_NAME order by column_id";
				}
				else 
				{
					cmd.CommandText="select * from user_tab_columns where table_name=:TABLE_NAME order by column_id";
				}
				// IMP.2
				cmd.CommandText=cmd.CommandText.ToUpper();

				NpgsqlParameter Param=new NpgsqlParameter(":TABLE_NAME", NpgsqlTypes.NpgsqlDbType.Varchar, maxLenTableName);
				cmd.Parameters.Add(Param);
				cmd.Prepare();
				return cmd;				
			}
			catch (NpgsqlException ex) 
			{
				String userSQL=PostgreBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(userSQL, ex);
			}
		}





		private void ClearSysCommands()
		{
			if (cmdSysLog!=null) cmdSysLog.Dispose();
			if (cmdHasDir!=null) cmdHasDir.Dispose();
			if (cmdDBUserSchema!=null) cmdDBUserSchema.Dispose();
			if (cmdDBSystemSchema!=null) cmdDBSystemSchema.Dispose();

			cmdSysLog		=null;
			cmdHasDir		=null;
			cmdDBUserSchema	=null;
			cmdDBSystemSchema=null;
		}

		private void ClearCommands()
		{
			ClearSysCommands();
			
			foreach (DictionaryEntry de in preparedCmdList)
			{
				((NpgsqlCommand)(de.Value)).Dispose();
			}
			preparedCmdList.Clear();
		}

	}
}
