using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Доступ кассы к её локальной БД.
	/// </summary>
	public class DataBaseGateway
	{
		/// <summary>
		/// Соединение кассы с локальной БД, общее для домена и интерфейса.
		/// </summary>
		public class DataHolder
		{
			private static DataHolder uniqueInstance;
			private static readonly object sync = new object();

			private IMPDataBase localDB;
			private Hashtable conParam;

			public static DataHolder GetUniqueInstance()
			{
				lock (sync)
				{
					if (uniqueInstance == null)
					{
						uniqueInstance = new DataHolder();
					}
					return uniqueInstance;
				}
			}

			/// <summary>
			/// Локальная БД (null до Connect).
			/// </summary>
			public IMPDataBase LocalDB
			{
				get { return localDB; }
			}

			/// <summary>
			/// Работать с уже открытой БД (её параметры соединения запоминаются для переподключения).
			/// </summary>
			public void Connect(IMPDataBase db)
			{
				localDB = db;
				conParam = db.DBParam;
			}

			/// <summary>
			/// Открывает локальную БД по параметрам соединения (ключи DBConst); null - по файлу настроек программы.
			/// </summary>
			public void Connect(Hashtable connectParams)
			{
				MPBaseMediator db = new MPBaseMediator();
				db.Open(connectParams);
				localDB = db;
				conParam = db.DBParam;
			}

			/// <summary>
			/// Открывает локальную БД по файлу настроек программы.
			/// </summary>
			public void Connect()
			{
				Connect((Hashtable)null);
			}

			/// <summary>
			/// Переоткрывает закрытое соединение с теми же параметрами.
			/// </summary>
			public void RefreshConnection()
			{
				if (localDB == null)
				{
					Connect();
					return;
				}
				if (!localDB.IsOpened())
				{
					localDB.Open(conParam);
				}
			}

			/// <summary>
			/// Закрывает соединение.
			/// </summary>
			public void Disconnect()
			{
				if (localDB != null && localDB.IsOpened())
				{
					localDB.Close();
				}
			}

			/// <summary>
			/// Результат запроса query (параметры - parameters) в таблицу tableName набора dataSet;
			/// clearTable - прежние строки таблицы убираются.
			/// </summary>
			public DataTable LoadData(string tableName, string query, QueryParamCollection parameters, DataSet dataSet, bool clearTable, bool needSchema)
			{
				RefreshConnection();
				DataTable result = localDB.GetDir(new PrepQuery(query, parameters ?? new QueryParamCollection()), needSchema);
				result.TableName = tableName;
				if (dataSet == null)
				{
					return result;
				}
				if (dataSet.Tables.Contains(tableName))
				{
					DataTable table = dataSet.Tables[tableName];
					if (clearTable)
					{
						table.Clear();
					}
					table.Merge(result, false, MissingSchemaAction.Add);
					return table;
				}
				dataSet.Tables.Add(result);
				return result;
			}
		}
	}
}
