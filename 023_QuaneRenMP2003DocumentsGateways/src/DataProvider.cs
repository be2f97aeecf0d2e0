using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Documents.Gateways
{
	/// <summary>
	/// Объект, используемый для чтения и записи данных.
	/// </summary>
	public sealed class DataProvider
	{
		// В его задачи входит: Settings, 
		// подключения к базам данных, 
		// предоставления схем таблиц, 
		// Транзакции

		private IMPDataBase dataBase;
		private IMPDbCommandExecuter dataBaseCE;
		private IMPBaseKeysHolder dataBaseKeyHolder;
		private Hashtable cache = new Hashtable();

		public DataProvider()
		{
			this.dataBase = new MPBaseMediator();
			// Both casts assume MPBaseMediator also implements these interfaces; if it does not,
			// the constructor throws InvalidCastException.
			this.dataBaseCE = (IMPDbCommandExecuter) dataBase;
			this.dataBaseKeyHolder = (IMPBaseKeysHolder) dataBase; 
		}

		/// <summary>
		/// Открывает подключение к текущей БД
		/// </summary>
		public void Connect(bool usePool)
		{
			Hashtable htParam = new Hashtable();
			// The dbType setting is required. A missing or unknown value throws, while Enum.Parse
			// ignores case. The other settings fall back to an empty string.
			DBType dbType = (DBType)Enum.Parse(typeof(DBType), 
				FileSettings.GetString(DBConst.dbType), true);
			// The parsed enum is turned back into a string, so the stored value is the enum
			// member's own name and not the raw setting text.
			htParam.Add(DBConst.dbType, dbType.ToString());
			htParam.Add(DBConst.srvLocation, FileSettings.GetString(DBConst.srvLocation, ""));
			htParam.Add(DBConst.dbName, FileSettings.GetString(DBConst.dbName, ""));
			htParam.Add(DBConst.login, FileSettings.GetString(DBConst.login, ""));
			htParam.Add(DBConst.psw, FileSettings.GetString(DBConst.psw, ""));					
			Connect(htParam, usePool);
		}

		/// <summary>
		/// Открывает подключение к БД, 
		/// устанавливает этот объект текущим для подключений
		/// </summary>
		public void Connect(Hashtable dbParam, bool usePool)
		{
			// Every database call locks the same dataBase object, so one connection and its
			// transaction are used by one thread at a time.
			lock (this.dataBase)
			{
				dataBase.Open(dbParam, usePool, false);
			}
		}

		/// <summary>
		/// Закрывает подключение
		/// </summary>
		public void Disconnect()
		{
			lock (this.dataBase)
			{
				dataBase.Close();
			}
		}

		/// <summary>
		/// Показывает, есть ли открытое подключение
		/// </summary>
		public bool IsConnected
		{
			get
			{
				lock (this.dataBase)
				{
					return dataBase.IsOpened();
				}
			}
		}

		/// <summary>
		/// Начинает новую транзакцию
		/// </summary>
		public void BeginTransaction()
		{
			lock (this.dataBase)
			{
				dataBase.BeginTransaction();
			}
		}

		/// <summary>
		/// Фиксирует транзакцию
		/// </summary>
		public void Commit()
		{
			lock (this.dataBase)
			{
				dataBase.EndTransaction(true);
			}
		}

		/// <summary>
		/// Отменяет транзакцию
		/// </summary>
		public void Rollback()
		{
			lock (this.dataBase)
			{
				dataBase.EndTransaction(false);
			}
		}

		/// <summary>
		/// Показывает, запущена ли транзакция
		/// </summary>
		public bool InTransaction
		{
			get
			{
				lock (this.dataBase)
				{
					return dataBase.InTransaction();
				}
			}
		}

		/// <summary>
		/// Загружает данные из БД
		/// и возвращает их в новой таблице
		/// </summary>
		public DataTable LoadData(PrepQuery prepQuery, bool needSchema)
		{
			lock (this.dataBase)
			{
				return dataBase.GetDir(prepQuery, needSchema);
			}
		}

		/// <summary>
		/// Загружает данные из БД
		/// в указанную таблицу
		/// </summary>
		/// <exception cref="MPException">Выбрасывает исключение, если таблица не может
		/// быть перезаписана из-за различия в схемах.</exception>
		public void LoadData(DataTable inputTable, PrepQuery prepQuery)
		{	
			DataTable dt = null;
			// Only the fetch runs under the lock; the merge works on the caller's table and the
			// freshly fetched one, so it does not need the connection.
			lock (this.dataBase)
			{
				dt = dataBase.GetDir(prepQuery, false);
			}
			// Merge matches rows by table name, so the fetched table is renamed to the target's
			// name. With MissingSchemaAction.Ignore, columns that exist only in the result are
			// dropped and do not change the caller's schema.
			dt.TableName = inputTable.TableName;
			try
			{
				inputTable.Merge(dt, false, MissingSchemaAction.Ignore);
			}
			catch (Exception ex)
			{
				string message = string.Format(
					CultureStrings.ErrLoadMerge, prepQuery.QueryText);
				throw new MPException(message, ex);
			}
		}

		/// <summary>
		/// Возвращает таблицу чтения, используя которую можно построчно
		/// прочитать все записи
		/// </summary>
		public ITableReadStream GetReadStream(PrepQuery prepQuery)
		{
			// No lock is taken here, so the caller has to keep other database calls from running
			// on the same connection while it reads from the stream.
			return dataBaseCE.GetReadStream(prepQuery);
		}

		/// <summary>
		/// Загружает первые N записей соответствующих запросу
		/// в указанную таблицу.
		/// Иными словами, метод загружает не более topCount записей в указанную таблицу.
		/// </summary>
		/// <exception cref="MPException">Выбрасывает исключение, если таблица не может
		/// быть перезаписана из-за различия в схемах.</exception>
		public void LoadData(DataTable inputTable, PrepQuery prepQuery, int topCount)
		{	
			DataTable dt = null;
			// This cast assumes the database object also implements the read-stream interface; if
			// it does not, the call throws before anything is read.
			IMPDataBaseReadStream readStream = (IMPDataBaseReadStream)this.dataBase;
			lock (this.dataBase)
			{
				try
				{
					bool hasReadMore = false;
					readStream.OpenReadStream(prepQuery);
					dt = readStream.ReadRecords(topCount, out hasReadMore);
				}
				finally
				{
					// The stream is closed in finally so that a failed read still leaves the
					// connection usable for the next call.
					readStream.FinishReading();
				}
			}
			try
			{
				// Any failure after the fetch, including the rename, is wrapped in MPException
				// together with the query text.
				dt.TableName = inputTable.TableName;
				inputTable.Merge(dt, false, MissingSchemaAction.Ignore);
			}
			catch (Exception ex)
			{
				string message = string.Format(
					CultureStrings.ErrLoadMerge, 
					prepQuery.QueryText);
				throw new MPException(message, ex);
			}
		}

		/// <summary>
		///  Сохраняет данные из указанной таблицы в БД
		/// </summary>
		public void SaveData(DataTable dataTable)
		{
			lock (this.dataBase)
			{
				dataBase.UpdateDir(dataTable);
			}
		}

		/// <summary>
		/// Возвращает схему таблицы - столбцы, ограничения
		/// </summary>
		public DataTable GetDirSchema(string dirName)
		{
			lock (this.dataBase)
			{
				return dataBase.GetDirSchema(dirName);
			}
		}

		/// <summary>
		/// Очищает таблицу
		/// </summary>		 
		public void ClearTable(string tableName)
		{
			lock (this.dataBase)
			{
				dataBase.ClearDir(tableName, true);
			}
		}

		/// <summary>
		/// Возвращает следующий первичный ключ для генерации ID для сохранения объектов
		/// </summary>
		public int GetNextID(string dirName, string fieldName)
		{
			lock (this.dataBase)
			{
				// The key is reserved while the database lock is held, so two callers on this
				// provider cannot receive the same ID.
				return dataBaseKeyHolder.ReservePK(dirName, fieldName);
			}
		}

		/// <summary>
		/// Возвращает следующие первичные ключи для генерации ID 
		/// для сохранения объектов
		/// </summary>
		/// <param name="count">Указывает количество первичных ключей, 
		/// возвращаемых в массиве.</param>
		public int[] GetNextID(string dirName, string fieldName, int count)
		{
			lock (this.dataBase)
			{
				return dataBaseKeyHolder.ReservePK(dirName, fieldName, count);
			}
		}

		/// <summary>
		/// Возвращает первое значение, присутствующее в первой строке результирующей
		/// выборки
		/// </summary>
		public object GetScalar(PrepQuery prepQuery)
		{
			lock (this.dataBase)
			{
				object value = dataBaseCE.GetScalar(prepQuery);
				// A DBNull result becomes null, so callers cannot tell an SQL NULL from an empty
				// result set by this value.
				if (value is System.DBNull)
					return null;
				return value;
			}
		}

		/// <summary>
		/// Выполняет запрос
		/// </summary>
		/// <param name="prepQuery">Запрос для выполнения</param>
		/// <returns>количество модифицированных записей</returns>
		public int ExecuteNonQuery(PrepQuery prepQuery)
		{
			lock (this.dataBase)
			{
				return dataBaseCE.ExecuteNonQuery(prepQuery);
			}
		}
		/// <summary>
		/// Возвращает схему таблицы, выбирая ее из кеша. Если схемы нет в кеше, то она загружается и помещается в кеш
		/// </summary>
		private DataTable LoadTableSchema(string tableName)
		{
			// The schema is cached per table name for the life of the provider. Hashtable read and
			// write are not under one lock, so two threads can both miss and both load; the last
			// writer wins.
			if (this.cache.ContainsKey(tableName))
				return (DataTable)this.cache[tableName];
			DataTable dataTable = GetDirSchema(tableName);
			this.cache[tableName] = dataTable;
			return dataTable;
		}

	}
}
