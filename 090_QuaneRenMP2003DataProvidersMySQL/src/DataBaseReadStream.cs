using System;
using System.Data;
using System.Data.Common;
using MySql.Data.MySqlClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.MySQL
{
	internal sealed class DataBaseReadStream
	{
		private bool					isOpened;
		private MySqlDataReader		dbDataReader;	//читалка для записей выборки
		private DataTable			tableSchema;	//форма таблицы, исходных записей
		private bool					markRecordsAsRead;

		private ConnectionParam		dbConnParam;	//пареметры соединения с БД, используемые в процессе чтения
		private QueryFilter			queryFilter;
		private MySqlCommand		cmdReader;		//DataReader

		//ограничения для запросов к справочникам
		private struct QueryFilter
		{
			public string	condWhere;
			public string	condOrder;
			public string	saleAreaID;
		}

		internal DataBaseReadStream()
		{
			// The timeout default of 60 applies only until an Open call replaces the whole
			// ConnectionParam with the caller's value.
			dbConnParam.inTransaction	= false;
			dbConnParam.dbConn		= null;
			dbConnParam.dbTrans		= null;
			dbConnParam.dbTimeout		= 60;
		}

		//специализированные методы класса
		//открытие потока по запросу
		public DataTable Open(MySqlCommand cmdSelect, ConnectionParam cnParam)
		{
			try
			{
				//поток чтения уже открыт
				if (IsOpened())
				{
					string	strErr = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(strErr, Log.MessageType.Error, this);
					throw new MPDbException(strErr);
				}
				//
				markRecordsAsRead	= false;	//только для записи в справочник
				dbConnParam			= cnParam;
				//получаем схему генерируемой таблицы
				tableSchema = new DataTable();
				//делапем копию переданной команды
				MySqlCommand	cmd = MySqlBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = cmdSelect.CommandText;
				foreach (MySqlParameter param in cmdSelect.Parameters)
				{
					// Only parameter names and types are copied, not their values, so FillSchema
					// runs on a separate command while the caller's command keeps its values for
					// the real read.
					cmd.Parameters.Add(new MySqlParameter(param.ParameterName, param.MySqlDbType));
				}
				MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
				adapter.FillSchema(tableSchema, SchemaType.Source);
				//открываем reader
				cmdReader = cmdSelect;
				dbDataReader = cmdSelect.ExecuteReader();
				isOpened = true;

				// A clone is returned so the caller cannot change the schema that later batches
				// are built from.
				return tableSchema.Clone();
			}
			catch (MySqlException e)
			{
				Close();
				string	query = MySqlBaseHelper.GetQueryForLog(cmdSelect);
				string	strErr = MySqlBaseHelper.FormatError(e, query);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}
		//вторая версия Open передает схемы как параметр (используется для резервирования кодов)
		public void Open(MySqlCommand cmdSelect, ConnectionParam cnParam, DataTable tableSchema)
		{
			try
			{
				//поток чтения уже открыт
				if (IsOpened())
				{
					string	strErr = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(strErr, Log.MessageType.Error, this);
					throw new MPDbException(strErr);
				}
				//
				this.markRecordsAsRead	= false;	//только для записи в справочник
				this.dbConnParam		= cnParam;
				//форма таблицы запроса задается извне
				this.tableSchema		= tableSchema;
				//открываем reader
				cmdReader				= cmdSelect;
				dbDataReader = cmdSelect.ExecuteReader();
				isOpened = true;
			}
			catch (MySqlException e)
			{
				Close();
				string	query = MySqlBaseHelper.GetQueryForLog(cmdSelect);
				string	strErr = MySqlBaseHelper.FormatError(e, query);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}
		//открытие потока без конечных записей
		public DataTable Open(string query, ConnectionParam cnParam)
		{
			//поток чтения уже открыт
			if (IsOpened())
			{
				string	strErr = string.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}

			try
			{
				markRecordsAsRead	= false;	//только для записи в справочник
				dbConnParam			= cnParam;
				//получаем схему генерируемой таблицы
				tableSchema = new DataTable();
				cmdReader = MySqlBaseHelper.CreateNewCommand(dbConnParam);
				cmdReader.CommandText = query;
				MySqlDataAdapter adapter = new MySqlDataAdapter(cmdReader);
				adapter.FillSchema(tableSchema, SchemaType.Source);
				//открываем reader
				dbDataReader = cmdReader.ExecuteReader();
				isOpened = true;

				return tableSchema.Clone();
			}
			catch (MySqlException e)
			{
				Close();
				string	strErr = MySqlBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}

		//открытие потока чтения заданного справочника по таблице схемы БД
		public DataTable Open(string dirName, string condWhere, string condOrder, string saleAreaID, bool markBaseRecordsAsRead, ConnectionParam cnParam)
		{
			//поток чтения уже открыт
			if (IsOpened())
			{
				string	strErr = string.Format(CultureStrings.ErrRSOpenDir, dirName);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}
			try
			{
				//помечаем записи как прочитанные
				this.markRecordsAsRead	= markBaseRecordsAsRead;
				this.dbConnParam		= cnParam;
				queryFilter.condOrder	= condOrder;
				queryFilter.condWhere	= condWhere;
				queryFilter.saleAreaID	= saleAreaID;
				//получаем схему генерируемой таблицы
				tableSchema				= new System.Data.DataTable(dirName);
				cmdReader				= MySqlBaseHelper.CreateNewCommand(dbConnParam);
				cmdReader.CommandText	= MySqlBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);
				MySqlDataAdapter		adapter = new MySqlDataAdapter(cmdReader);
				adapter.FillSchema(tableSchema, SchemaType.Source);
				//открываем reader если не обеспечивается пометка прочитанных записей
				if (!markRecordsAsRead)
				{
					dbDataReader = cmdReader.ExecuteReader();
				}
				isOpened = true;
				return tableSchema.Clone();
			}
			catch (MySqlException e)
			{
				Close();
				string	strErr = MySqlBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}

		public void Close()
		{
			try
			{
				if (IsOpened())
				{
					//если команда выборки создана в процессе, необходимо ее отставить (нельзя просто закрыть транзакцию!)
					if (cmdReader != null)
					{
						// The command is cancelled before the reader is closed, so closing does
						// not have to read through the rows that are still left.
						cmdReader.Cancel();
						cmdReader = null;
					}
					//close опасен для транзакции, потому что транзакция закрывается
					//его надо применять только когда нет транзакции
					if (dbDataReader != null)
					{
						dbDataReader.Close();
					}
				}
			}
			catch (MySqlException	e)
			{
				string	strErr = MySqlBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
			finally
			{
				//сбрасываем флаг открытия
				isOpened = false;
				dbDataReader = null;
				//если сессия была открыта внутри, необходимо убить созданную сессию
				dbConnParam.dbConn = null;
				dbConnParam.dbTrans = null;
				dbConnParam.dbName = "";
			}
		}

		//состояние потока (открыт-закрыт)
		public bool IsOpened()
		{
			return isOpened;
		}
		public bool MarkRecordsAsRead
		{
			get
			{
				return markRecordsAsRead;
			}
		}
		public void SetConnectionParam(ConnectionParam param)
		{
			this.dbConnParam = param;
		}
		//получение записей из потока чтения
		//параметр maxRecCount задает максимальное количество записей, читаемых из БД за один раз
		//реальное количество возвращаемых записей в рекордсете может быть меньше	
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			try
			{
				isEof = false;
				DataTable	records;
				//неверный входной параметр
				if (maxRecCount < 0)
				{
					string	strErr = string.Format(CultureStrings.ErrInvalidRecCount, maxRecCount);
					Log.Write(strErr, Log.MessageType.Error, this);
					throw new MPDbException(strErr);
				}
				//поток чтения не открыт
				if (!IsOpened())
				{
					string	strErr = CultureStrings.ErrRSNotOpen;
					Log.Write(strErr, Log.MessageType.Error, this);
					throw new MPDbException(strErr);
				}

				//получаем таблицу схемы
				records = new DataTable();
				records = this.tableSchema.Clone();
				//если не указано количество записей на чтение, возвращаем нулевый RecordSet
				if (maxRecCount == 0)
				{
					return records;
				}
				//если требуется отмечать записи, реоткрываем DataReader со специальным запросом
				//на выборку только выбранных баз
				if (markRecordsAsRead)
				{
					// In marking mode each batch reruns the filtered query with maxRecCount as a
					// limit, so rows already marked as read are expected to drop out of the next
					// batch; nothing is read from an earlier reader.
					cmdReader = MySqlBaseHelper.CreateNewCommand(dbConnParam);
					cmdReader.CommandText = MySqlBaseHelper.GetDirBuildQuery(this.tableSchema.TableName, queryFilter.condWhere, queryFilter.condOrder, queryFilter.saleAreaID, maxRecCount);
					this.dbDataReader = cmdReader.ExecuteReader();
				}
				int	i;
				for (i=0; i< maxRecCount; i++)
				{
					// isEof becomes true only when the reader runs out before maxRecCount rows. A
					// batch that ends exactly on the last row reports false, and the next call
					// returns an empty table with isEof true.
					if (dbDataReader.Read() == false)
					{
						isEof = true;
						break;
					}
					DataRow row = records.NewRow();
					for (int j=0;j<dbDataReader.FieldCount;j++)
					{
						//используем адресацию по индексу, т.к. внутренний механизм
						//исключает искажения, вызванные lower_case_table_names=1
						row[j] = dbDataReader[j];
					}
					records.Rows.Add(row);
				}
				//закрываем DataReader, если он перегенерирован, а не чтение на клиентской стороне
				if (markRecordsAsRead)
				{
					cmdReader.Cancel();
					this.dbDataReader.Close();
					this.dbDataReader = null;
				}
				//отмечаем записи как прочитанные
				if (markRecordsAsRead)
				{
					// Marking runs after the reader is closed, because the connection can serve
					// only one open reader at a time; the marked set is exactly the rows returned
					// in this batch.
					MySqlBaseHelper.MarkRecordsAsRead(records, dbConnParam);
				}

				return records;
			}
			catch (MySqlException e)
			{
				string	strErr = MySqlBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
		}
	}
}
