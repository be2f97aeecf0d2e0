using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Соединение с базой менеджера точек продаж, общее для всех доменов и шлюзов.
	/// Параметры соединения берутся из файла настроек программы (FileSettings: dbType, srvLocation,
	/// dbName, login, psw). Запросы передают значения только параметрами.
	/// </summary>
	internal static class SADataBase
	{
		private static readonly object sync = new object();
		private static IMPDataBase dataBase;
		private static readonly Dictionary<string, PrepQuery> queries = new Dictionary<string, PrepQuery>();

		/// <summary>Открывает новое соединение по параметрам файла настроек.</summary>
		public static IMPDataBase OpenNew()
		{
			IMPDataBase db = new MPBaseMediator();
			db.Open((Hashtable)null, false, false);
			return db;
		}

		public static bool IsConnected
		{
			get { lock (sync) { return dataBase != null && dataBase.IsOpened(); } }
		}

		public static void Connect()
		{
			lock (sync)
			{
				Disconnect();
				dataBase = OpenNew();
			}
		}

		public static void Disconnect()
		{
			lock (sync)
			{
				queries.Clear();
				if (dataBase != null)
				{
					try { dataBase.Close(); }
					finally { dataBase = null; }
				}
			}
		}

		public static IMPDataBase DataBase
		{
			get
			{
				lock (sync)
				{
					if (dataBase == null)
						throw new InvalidOperationException("Нет соединения с базой данных.");
					return dataBase;
				}
			}
		}

		/// <summary>
		/// Параметр запроса: поле таблицы (по нему провайдер знает тип) и значение; имя параметра — имя поля.
		/// </summary>
		public static QueryParam P(string table, string field, object value)
		{
			return new QueryParam(table, field, field, value);
		}

		/// <summary>Параметр с именем, отличным от имени поля (одно поле дважды в запросе).</summary>
		public static QueryParam P(string table, string field, string name, object value)
		{
			return new QueryParam(table, field, name, value);
		}

		private static PrepQuery GetQuery(string sql, QueryParam[] pars)
		{
			PrepQuery query;
			if (!queries.TryGetValue(sql, out query))
			{
				QueryParamCollection list = new QueryParamCollection();
				foreach (QueryParam p in pars)
					list.Add(new QueryParam(p.DirName, p.FieldName, p.ParamName));
				query = new PrepQuery(sql, list);
				queries.Add(sql, query);
			}
			foreach (QueryParam p in pars)
				query.Parameters.SetValue(p.ParamName, p.ParamValue);
			return query;
		}

		public static DataTable Select(string sql, params QueryParam[] pars)
		{
			lock (sync)
			{
				return DataBase.GetDir(GetQuery(sql, pars), false, 0);
			}
		}

		public static object Scalar(string sql, params QueryParam[] pars)
		{
			lock (sync)
			{
				object value = DataBase.GetScalar(GetQuery(sql, pars));
				return value == DBNull.Value ? null : value;
			}
		}

		public static int Execute(string sql, params QueryParam[] pars)
		{
			lock (sync)
			{
				return DataBase.ExecuteNonQuery(GetQuery(sql, pars));
			}
		}

		/// <summary>Следующий ключ записи таблицы (PKHOLDER); вызывается вне транзакции.</summary>
		public static int NewId(string table, string field)
		{
			lock (sync)
			{
				return ((IMPBaseKeysHolder)DataBase).ReservePK(table, field);
			}
		}

		/// <summary>Выполняет действия одной транзакцией: при ошибке всё откатывается.</summary>
		public static void InTransaction(Action action)
		{
			lock (sync)
			{
				IMPDataBase db = DataBase;
				db.BeginTransaction();
				bool commit = false;
				try
				{
					action();
					commit = true;
				}
				finally
				{
					db.EndTransaction(commit);
				}
			}
		}

		/// <summary>Поднимает счётчики ключей PKHOLDER до наибольших ключей таблиц.</summary>
		public static void SyncKeys()
		{
			lock (sync)
			{
				((IMPBaseKeysHolder)DataBase).SyncKeys();
			}
		}

		public static int ToInt(object value)
		{
			return (value == null || value == DBNull.Value) ? 0 : Convert.ToInt32(value);
		}

		public static int? ToNullableInt(object value)
		{
			return (value == null || value == DBNull.Value) ? (int?)null : Convert.ToInt32(value);
		}

		public static string ToStr(object value)
		{
			return (value == null || value == DBNull.Value) ? null : Convert.ToString(value);
		}

		public static object Db(int? value)
		{
			return value.HasValue ? (object)value.Value : null;
		}

		public static object Db(bool? value)
		{
			return value.HasValue ? (object)(value.Value ? 1 : 0) : null;
		}
	}
}
