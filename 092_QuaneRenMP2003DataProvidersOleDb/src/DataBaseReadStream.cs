/*
 * Reads query results from an OLE DB source in batches. An Open overload starts a data reader and
 * loads the result schema, unless the caller supplies it. ReadRecords then copies up to a given
 * number of rows per call into tables shaped like that schema, and Close releases the reader. A
 * stream holds one query at a time, so Open on an open stream throws and Close must come first. In
 * directory mode with read marking, no reader stays open: each ReadRecords call re-runs the
 * directory query limited to the batch size and then marks the returned rows as read.
 */
using System;
using System.Data;
using System.Data.OleDb;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DataProviders.OleDb
{
	/// <summary>
	/// Класс, реализующий потоковое чтение данных из БД
	/// </summary>
	internal sealed class DataBaseReadStream
	{
		/// <summary>
		/// Filter parts kept from the directory Open, so that ReadRecords can rebuild the same
		/// query for every batch when records are marked as read.
		/// </summary>
		private struct	QueryFilter
		{
			public string	condWhere ;
			public string	condOrder ;
			public string	saleAreaID ;
		}

		//открыт ли поток чтения
		private bool						isOpened = false ;
		//средство чтения из БД
		private OleDbDataReader				dbDataReader = null ;
		//схема данных для чтения
		private DataTable					tableSchema = null ;
		//признак простановки метки о прочитанности записей справочника для справочника DBRECORDS
		private bool						markRecordsAsRead = false ;
		//параметры подключения к БД
		private ConnectionParam				dbConnParam ;
		//фильтр для запросов
		private QueryFilter					queryFilter ;
		//команда потокового чтения
		private OleDbCommand				cmdReader = null ;

		/// <summary>
		/// Конструктор
		/// </summary>
		internal DataBaseReadStream()
		{
			// Defaults that hold until Open or SetConnectionParam replaces them: no connection or
			// transaction, and a timeout of 60.
			dbConnParam.inTransaction = false ;
			dbConnParam.dbConn = null ;
			dbConnParam.dbTrans = null ;
			dbConnParam.dbTimeout = 60 ;
		}
	    
		/// <summary>
		/// Открыть поток чтения на основе запроса
		/// </summary>
		/// <returns>Схема выборки объекта запроса</returns>
		public DataTable Open(OleDbCommand cmdSelect , ConnectionParam cnParam)
		{
			// Any failure closes the stream before rethrowing, so it is not left half-open; OLE DB
			// errors are logged with the query text and wrapped in MPDbException.
			try
			{
				if (this.IsOpened())
				{
					string str = string.Format(CultureStrings.ErrRSOpenQuery , cmdSelect.CommandText) ;
					Log.Write(str , Log.MessageType.Error , this) ;
					throw new MPDbException(str) ;
				}
				markRecordsAsRead = false ;
				dbConnParam = cnParam ;
				tableSchema = new DataTable() ;
			
				// The schema is fetched through a separate command with the same text and
				// parameter definitions (size, else precision and scale, else just the type),
				// while the caller's command is the one executed for the data.
				OleDbCommand	cmd = OleDbBaseHelper.CreateNewCommand(dbConnParam) ;
				cmd.CommandText = cmdSelect.CommandText ;
				foreach (OleDbParameter prm in cmdSelect.Parameters)
				{
					if (prm.Size != 0)
						cmd.Parameters.Add(new OleDbParameter(prm.ParameterName , prm.OleDbType , prm.Size)) ;
					else if (prm.Precision != 0)
					{
						OleDbParameter	tmpSqlParam = new OleDbParameter(prm.ParameterName , prm.OleDbType) ;
						tmpSqlParam.Precision = prm.Precision ;
						tmpSqlParam.Scale = prm.Scale ;
						cmd.Parameters.Add(tmpSqlParam) ;
					}
					else
						cmd.Parameters.Add(new OleDbParameter(prm.ParameterName , prm.OleDbType)) ;
				}
				OleDbDataAdapter	da = new OleDbDataAdapter(cmd) ;
				da.FillSchema(tableSchema , SchemaType.Source) ;
				cmdReader = cmdSelect ;
				dbDataReader = cmdSelect.ExecuteReader() ;
				isOpened = true ;
			    
				// A clone is returned so the caller may change its table freely; ReadRecords keeps
				// its own stored schema and clones it for every batch.
				return tableSchema.Clone() ;
			}
			catch (OleDbException oldbEx)
			{
				this.Close() ;
				string		queryDebug = OleDbBaseHelper.GetQueryForLog(cmdSelect) ;
				string		errStr = OleDbBaseHelper.FormatError(oldbEx , queryDebug) ;
				Log.Write(errStr , Log.MessageType.Error , this) ;
				throw new MPDbException(errStr , oldbEx) ;
			}
			catch (Exception err)
			{
				this.Close() ;
				Log.Write(err , this) ;
				throw ;
			}
		}

		/// <summary>
		/// Открыть поток чтения на основе запроса
		/// </summary>
		public void Open(OleDbCommand cmdSelect , ConnectionParam cnParam , DataTable tableSchema)
		{
			// The schema comes from the caller instead of a query, so only the data reader is
			// opened; ReadRecords fills rows by column position, so this table's columns must
			// follow the command's result column order.
			try
			{
				if (this.IsOpened())
				{
					string str = string.Format(CultureStrings.ErrRSOpenQuery , cmdSelect.CommandText) ;
					Log.Write(str , Log.MessageType.Error , this) ;
					throw new MPDbException(str) ;
				}
				markRecordsAsRead = false ;
				dbConnParam = cnParam ;
				this.tableSchema = tableSchema ;
				cmdReader = cmdSelect ;
				dbDataReader = cmdSelect.ExecuteReader() ;
				isOpened = true ;
			}
			catch (OleDbException oldbEx)
			{
				this.Close() ;
				string		queryDebug = OleDbBaseHelper.GetQueryForLog(cmdSelect) ;
				string		errStr = OleDbBaseHelper.FormatError(oldbEx , queryDebug) ;
				Log.Write(errStr , Log.MessageType.Error , this) ;
				throw new MPDbException(errStr , oldbEx) ;
			}
			catch (Exception err)
			{
				this.Close() ;
				Log.Write(err , this) ;
				throw ;
			}
		}

		/// <summary>
		/// Открыть поток чтения на основе текстового запроса
		/// </summary>
		/// <returns>Схема выборки данных из объекта запроса</returns>
		public DataTable Open(string query , ConnectionParam cnParam)
		{
			// The open check sits outside the try, so a call on an already open stream throws
			// without closing the query that is in use.
			if (this.IsOpened())
			{
				string str = string.Format(CultureStrings.ErrRSOpenQuery , query) ;
				Log.Write(str , Log.MessageType.Error , this) ;
				throw new MPDbException(str) ;
			}
			try
			{
				markRecordsAsRead = false ;
				dbConnParam = cnParam ;
				tableSchema = new DataTable() ;
				// Here the stream builds its own command from the connection parameters rather
				// than using a caller's command.
				cmdReader = OleDbBaseHelper.CreateNewCommand(dbConnParam) ;
				cmdReader.CommandText = query ;
				OleDbDataAdapter	da = new OleDbDataAdapter(cmdReader) ;
				da.FillSchema(tableSchema , SchemaType.Source) ;
				dbDataReader = cmdReader.ExecuteReader() ;
				isOpened = true ;
			    
				return tableSchema.Clone() ;
			}
			catch (OleDbException oldbEx)
			{
				this.Close() ;
				// получение текста ошибки
				string	errMsg = OleDbBaseHelper.FormatError(oldbEx) ;
				Log.Write(oldbEx , this) ;
				throw new MPDbException(errMsg , oldbEx) ;
			}
			catch (Exception err)
			{
				this.Close() ;
				Log.Write(err , this) ;
				throw ;
			}
		}
	    
		/// <summary>
		/// Открыть поток чтения для конкретного справочника
		/// </summary>
		/// <returns>Схема выборки данных из объекта запроса</returns>
		public DataTable Open(string dirName , string condWhere , string condOrder , string saleAreaID , bool markBaseRecordsAsRead , ConnectionParam cnParam)
		{
			if (this.IsOpened())
			{
				string str = string.Format(CultureStrings.ErrRSOpenDir , dirName) ;
				Log.Write(str , Log.MessageType.Error , this) ;
				throw new MPDbException(str) ;
			}
			try
			{
				// The flag and filter are stored because ReadRecords needs them to rebuild the
				// query for each batch when marking.
				markRecordsAsRead =  markBaseRecordsAsRead ;
				dbConnParam = cnParam ;
				queryFilter.condOrder = condOrder ;
				queryFilter.condWhere = condWhere ;
				queryFilter.saleAreaID = saleAreaID ;
				// The table is named after the directory, and ReadRecords later passes
				// tableSchema.TableName back to GetDirBuildQuery.
				tableSchema = new DataTable(dirName) ;
				cmdReader = OleDbBaseHelper.CreateNewCommand(dbConnParam) ;
				cmdReader.CommandText = OleDbBaseHelper.GetDirBuildQuery(dirName , condWhere , condOrder , saleAreaID) ;
				OleDbDataAdapter	da = new OleDbDataAdapter(cmdReader) ;
				da.FillSchema(tableSchema , SchemaType.Source) ;
				// With marking on, no reader is opened here; ReadRecords opens one per batch.
				if (!markRecordsAsRead)
					dbDataReader = cmdReader.ExecuteReader() ;
				isOpened = true ;
			    
				return tableSchema.Clone() ;
			}
			catch (OleDbException oldbEx)
			{
				this.Close() ;
				// получение текста ошибки
				string	errMsg = OleDbBaseHelper.FormatError(oldbEx) ;
				Log.Write(oldbEx , this) ;
				throw new MPDbException(errMsg , oldbEx) ;
			}
			catch (Exception err)
			{
				this.Close() ;
				Log.Write(err , this) ;
				throw ;
			}
		}
	    
		/// <summary>
		/// Закрыть поток чтения
		/// </summary>
		public void Close()
		{
			try
			{
				// Only an open stream has a reader to close; the command reference is simply
				// dropped.
				if (this.IsOpened())
				{
					if (cmdReader != null)
						cmdReader = null ;
					if (dbDataReader != null)
						dbDataReader.Close() ;
				}
			}
			catch (OleDbException oldbEx)
			{
				string		errStr = OleDbBaseHelper.FormatError(oldbEx) ;
				Log.Write(oldbEx , this) ;
				throw new MPDbException(errStr , oldbEx) ;
			}
			finally
			{
				// Runs even if closing the reader throws, so afterwards IsOpened is false and Open
				// may be called again; the connection and transaction references are cleared, but
				// the connection itself is not closed here.
				isOpened = false ;
				dbDataReader = null ;
				dbConnParam.dbConn = null ;
				dbConnParam.dbTrans = null ;
			}
		}

		/// <summary>
		/// Открыт ли поток чтения  
		/// </summary>
		public bool IsOpened()
		{
			return isOpened ;
		}

		/// <summary>
		/// Признак, говорящий о необходимости простановки метки прочитанности записи 
		/// в справочнике DBRECORDS
		/// </summary>
		public bool MarkRecordsAsRead
		{
			get
			{
				return markRecordsAsRead ;
			}
		}
		
		/// <summary>
		/// передать параметры подключения к БД
		/// </summary>
		public void SetConnectionParam(ConnectionParam param)
		{
			// Replaces the connection parameters used later, including for each re-run batch query
			// and the marking step in ReadRecords.
			dbConnParam = param ;
		}
        
		/// <summary>Cчитать определённое число записей из потока данных</summary>
		/// <returns>Выборка записей</returns>
		/// <param name="maxRecCount">Максимальное количество записей для чтения</param>
		/// <param name="isEof">true - если все записи из потока данных были прочитаны</param>
		public DataTable ReadRecords(int maxRecCount , out bool isEof)
		{
			try
			{
				// Set first because an out parameter must be assigned before any return, including
				// the early return for a zero count.
				isEof = false ;

				// проверка корректности переданного значения
				if (maxRecCount < 0)
				{
					string		errStr = string.Format(CultureStrings.ErrInvalidRecCount , maxRecCount) ;
					Log.Write(errStr , Log.MessageType.Error , this) ;
					throw new MPDbException(errStr) ;
				}
				// проверка состояния потока чтения
				if (!this.IsOpened())
				{
					string		errStr = CultureStrings.ErrRSNotOpen ;
					Log.Write(errStr , Log.MessageType.Error , this) ;
					throw new MPDbException(errStr) ;
				}

				// Every result, even an empty one, has the stored schema's columns; a count of
				// zero returns such an empty table without touching the reader.
				DataTable		resTable = new DataTable() ;
				resTable = tableSchema.Clone() ;

				// проверка выходных условий
				if (maxRecCount == 0)
					return resTable ;
                
				//если необходимо проставлять метки о прочитанности записей
				//необходимо вспоминать запрос, т.к. данные при чтении могут быть перепутаны
				if (markRecordsAsRead)
				{
					// Each batch re-runs the stored directory query with maxRecCount as its limit,
					// using the current connection parameters.
					cmdReader = OleDbBaseHelper.CreateNewCommand(dbConnParam) ;
					cmdReader.CommandText = OleDbBaseHelper.GetDirBuildQuery(tableSchema.TableName , queryFilter.condWhere , queryFilter.condOrder , queryFilter.saleAreaID , maxRecCount) ;
					dbDataReader = cmdReader.ExecuteReader() ;
				}

				// isEof becomes true only when the reader runs out before the count is reached:
				// with 5 rows and maxRecCount 2, the calls return 2, 2 and 1 rows and only the
				// third reports isEof; with exactly 4 rows, a third call returns an empty table
				// with isEof true.
				for (int i = 0 ; i < maxRecCount ; i++)
				{
					if (!dbDataReader.Read())
					{
						isEof = true ;
						break ;
					}
					DataRow newRow = resTable.NewRow() ;
					// Values are copied by position, so the reader's columns must line up with the
					// schema's columns.
					for (int j = 0 ; j < dbDataReader.FieldCount ; j++)
						newRow[j] = dbDataReader[j] ;
					resTable.Rows.Add(newRow) ;
				}
				if (markRecordsAsRead)
				{
					//выполняем вынужденный Cancel, т.к. иначе не можем выполнить другой запрос
					//в соответствии в документацией в таком случае Cancel ничего не поломает
					cmdReader.Cancel() ;
					// The reader is closed and dropped so that the marking call below and the next
					// batch can run their own commands.
					dbDataReader.Close() ;
					dbDataReader = null ;
				}
                
				// Marking runs after the reader is closed and covers only the rows returned in
				// this batch.
				if (markRecordsAsRead)
					OleDbBaseHelper.MarkRecordsAsRead(resTable , dbConnParam) ;
				return resTable ;
			}
			catch (OleDbException oldbEx)
			{
				// Only OLE DB errors are wrapped here; other exceptions pass through unchanged,
				// and unlike Open, a failure does not close the stream.
				string		errStr = OleDbBaseHelper.FormatError(oldbEx) ;
				Log.Write(oldbEx , this) ;
				throw new MPDbException(errStr , oldbEx) ;
			}
		}
	}
}
