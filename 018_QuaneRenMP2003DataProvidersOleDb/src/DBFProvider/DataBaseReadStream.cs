using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using System.Data;
using System.Data.OleDb;

namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider
{
	/// <summary>
	/// Поток чтения записей из БД DBF.
	/// </summary>
	internal sealed class DataBaseReadStream
	{
		/// <summary>
		/// Был ли открыт поток чтения
		/// </summary>
		private bool isOpened = false;

		/// <summary>
		/// Поток чтения OleDbDataReader
		/// </summary>
		private OleDbDataReader dbDataReader = null;

		/// <summary>
		/// Таблица шаблон на базе схемы возвращаемого набора данных
		/// </summary>
		private DataTable tableSchema = null;

		/// <summary>
		/// Помечать записи для многопоточной обработки
		///  - открывать два потока, для пометок и для чтения записей.
		/// </summary>
		private bool markRecordsAsRead = false;
		
		/// <summary>
		/// запрос для создания потока чтения
		/// </summary>
		private string querySelect;

		private ConnectionParam dbConnParam = new ConnectionParam();

		/// <summary>
		/// Defaults to Cp1251, which makes ReadRecords recode rows from 866 unless an Open call
		/// sets another page.
		/// </summary>
		private DBConst.CodePages cpSource = DBConst.CodePages.Cp1251;

		/// <summary>
		/// Starts with no connection and a 60-second timeout. Every Open replaces these parameters
		/// with the caller's.
		/// </summary>
		internal DataBaseReadStream()
		{
			dbConnParam.inTransaction = false;
			dbConnParam.dbConn        = null;
			dbConnParam.dbTrans       = null;
			dbConnParam.dbTimeout     = 60;//в секундах
		}

		/// <summary>
		/// открытие потока для чтения по запросу
		/// </summary>
		public DataTable Open(string query, ConnectionParam cnParam, DBConst.CodePages pageSource)
		{
			// Only one reader per instance. A second Open must be preceded by Close, or it throws
			// without touching the open one.
			if( IsOpened() ) 
			{
				string msg = String.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			
			try
			{
				this.markRecordsAsRead = false;

				// The caller's parameters are stored by reference. Close later nulls dbConn and
				// dbTrans on this same object, and the caller may see that if ConnectionParam is a
				// class.
				this.dbConnParam = cnParam;
				this.cpSource	= pageSource;
					
				//Подготавливаем схему
				tableSchema	    = new DataTable();
				OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = query;
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
				// FillSchema runs the command to get column metadata only, so the query reaches
				// the provider twice: once here and once for ExecuteReader.
				adapter.FillSchema(tableSchema, SchemaType.Source);
				adapter = null;

				//открываем поток чтения
				dbDataReader = cmd.ExecuteReader();
				
				this.isOpened	  = true;

				// A clone is returned so the caller cannot alter the template that ReadRecords
				// copies for every batch.
				return tableSchema.Clone();

			}
			catch(OleDbException ex)
			{
				// Close resets the state so a failed Open leaves the instance reusable. OLE DB
				// errors are wrapped in MPDbException; other errors are rethrown unchanged.
				this.Close();
				string msg = DbfOleDBHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
			catch(Exception exception)
			{
				this.Close();
				Log.Write(exception, this);
				throw;
			}
		}


		/// <summary>
		/// открытие потока для чтения по запросу - с указанием таблицы схемы....
		/// </summary>
		public DataTable Open(string query, ConnectionParam cnParam, DBConst.CodePages pageSource, DataTable tableSchema)
		{
			if( IsOpened() ) 
			{
				string msg = String.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
			
			try
			{
				this.markRecordsAsRead = false;

				this.dbConnParam = cnParam;
				this.cpSource	 = pageSource;
				// The caller's schema is used as is, with no FillSchema round trip. Its column
				// order must match the query's, because ReadRecords copies fields by index.
				this.tableSchema = tableSchema;
					
				//открываем поток чтения
				OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = query;
				dbDataReader = cmd.ExecuteReader();
				
				this.isOpened	  = true;

				return tableSchema.Clone();

			}
			catch(OleDbException ex)
			{
				this.Close();
				string msg = DbfOleDBHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
			catch(Exception exception)
			{
				this.Close();
				Log.Write(exception, this);
				throw;
			}
		}

		public DataTable Open(string dirName, string condWhere, string condOrder, string saleAreaID, bool markBaseRecordsAsRead, ConnectionParam cnParam, DBConst.CodePages pageSource)
		{
			if( IsOpened() ) 
			{
				string msg = String.Format(CultureStrings.ErrRSOpenDir, dirName);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new MPDbException(msg);
			}
						
			try
			{
				this.markRecordsAsRead		= markBaseRecordsAsRead && DbfOleDBHelper.HasUpdateNum(dirName, cnParam);
				this.dbConnParam			= cnParam;
				this.cpSource				= pageSource;

				//Подготавливаем схему
				this.querySelect = DbfOleDBHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);
				this.tableSchema	    = new DataTable(dirName);
				OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = this.querySelect;
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
				adapter.FillSchema(this.tableSchema, SchemaType.Source);
				adapter = null;
				
				//и открываем поток чтения только если не помечаем записи как прочитанные (иначе будет cached)
				if(!this.markRecordsAsRead)
				{
					dbDataReader = cmd.ExecuteReader();
				}
				// Set even when no reader exists, so in marking mode IsOpened means "ready to
				// read", not "reader open".
				this.isOpened				= true;
				
				return tableSchema.Clone();

			}
			catch(OleDbException ex)
			{
				this.Close();
				string msg = DbfOleDBHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
			catch(Exception exception)
			{
				this.Close();
				Log.Write(exception, this);
				throw;
			}
		}




		/// <summary>
		/// Safe to call repeatedly or on a failed Open. The finally block always clears the state,
		/// even if closing the reader throws.
		/// </summary>
		public void Close()
		{
			try
			{
				if( IsOpened() && dbDataReader != null )
				{
					dbDataReader.Close();
				}
				
				return;
			}
			catch(OleDbException ex)
			{
				string msg = DbfOleDBHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
			finally
			{
				this.isOpened = false;
				this.dbDataReader = null;
				// This clears the connection and transaction on the shared parameter object, not
				// only this instance's view of them.
				this.dbConnParam.dbConn = null;
				this.dbConnParam.dbTrans = null;
			}
		}

		public bool IsOpened() 
		{ 
			return isOpened; 
		}

		public bool MarkRecordsAsRead  
		{
			get	{ return markRecordsAsRead; }
		}

		public void SetConnectionParam(ConnectionParam param) 
		{
			dbConnParam = param;
		}
		
		/// <summary>
		/// Returns up to maxRecCount rows as a copy of the schema table. isEof is true only when
		/// the reader ran out before the limit. If exactly maxRecCount rows remain, isEof stays
		/// false and the next call returns an empty table with isEof true.
		/// </summary>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			try
			{
				isEof = false;

				//Проверка корректности запроса:
				if(maxRecCount < 0)
				{
					string msg = String.Format(CultureStrings.ErrInvalidRecCount, maxRecCount);
					Log.Write(msg, Log.MessageType.Error, this);
					throw new MPDbException(msg);
				}
								
				//Проверка на открытость потока чтения
				if(!this.IsOpened())
				{
					string msg = CultureStrings.ErrRSNotOpen;
					Log.Write(msg, Log.MessageType.Error, this);
					throw new MPDbException(msg);
				}
				
				//возвращаемая таблица
				DataTable retValue = new DataTable();
				retValue = tableSchema.Clone();

				//если нужно пролистать без чтения
				if(maxRecCount==0)
				{
					// Zero returns an empty table with isEof false and reads nothing.
					return retValue;
				}

				//переоткрываем поток чтения только если помечаем записи как прочитанные - иначе 
				//будет блокировка при открытии второго потока на запись
				if(this.markRecordsAsRead)
				{
					OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(this.dbConnParam);
					cmd.CommandText = this.querySelect;
					// The reader is reopened from the start of the query on each call. Later
					// batches return new rows only if the marks written below make the query skip
					// rows already read.
					dbDataReader = cmd.ExecuteReader();
				}

				//если достигли конца потока - выходим,
				//если готово, но не набрали кол-во, тоже выходим
				for(int reccount = 0; reccount < maxRecCount; reccount++)
				{
					if(!dbDataReader.Read())
					{
						isEof = true;
						break;
					}
					
					DataRow drTemp = retValue.NewRow();
					// Fields are copied by position, so the schema's column order must match the
					// reader's.
					for(int i=0; i<dbDataReader.FieldCount;i++)
					{
						drTemp[i] = dbDataReader[i];
					}
						
					retValue.Rows.Add(drTemp);

				}

				//переоткрываем поток чтения только какпомечаем записи как прочитанные - иначе 
				//будет блокировка при открытии второго потока на запись
				if(this.markRecordsAsRead)
				{
					// The reader must be closed before marking, because an open reader blocks the
					// write of the marks.
					dbDataReader.Close();
					dbDataReader = null;
				}

 				//записываем отметку о чтении только если записи не были кэширвоаны
				if(this.markRecordsAsRead && DbfOleDBHelper.HasUpdateNum(retValue.TableName, dbConnParam))
				{
					// Marking runs before the code page conversion, so it sees the values exactly
					// as read from the table.
					DbfOleDBHelper.MarkRecordsAsRead(retValue, this.dbConnParam);
				}
				
				//Если на входе Win1251 - перекодируем из 866
				if(this.cpSource == DBConst.CodePages.Cp1251)
				{
					// Cp1251 here names the caller's target page. The data is taken to be stored
					// in 866 and is recoded to 1251 on every batch. Any other page value leaves
					// the text untouched.
					retValue = DbfOleDBHelper.ConvertCodePage(retValue, DBConst.CodePages.Cp866, DBConst.CodePages.Cp1251);
				}

				return retValue;
			}
			catch(OleDbException ex)
			{
				// Only OLE DB errors are wrapped here. The MPDbException thrown by the checks
				// above passes out as is.
				string msg = DbfOleDBHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
		}
	}
}
