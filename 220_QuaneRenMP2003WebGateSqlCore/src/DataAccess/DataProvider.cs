using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess
{
	/// <summary>
	/// Доступ к базе данных плагина (база программы: настройки dbType, srvLocation, ... её файла
	/// настроек). Connect/Disconnect держат соединение открытым на время работы (счётчик
	/// вызовов); операция без Connect открывает соединение сама и закрывает после себя.
	/// Операции выполняются по одной.
	/// </summary>
	public sealed class DataProvider
	{
		private static readonly DataProvider instance = new DataProvider();

		private readonly object syncRoot = new object();
		private MPBaseMediator mediator;
		private int connectCount;

		private DataProvider()
		{
		}

		public static DataProvider Instance
		{
			get { return instance; }
		}

		public void Connect()
		{
			lock (syncRoot)
			{
				if (mediator == null)
				{
					mediator = Open();
				}
				connectCount++;
			}
		}

		public void Disconnect()
		{
			lock (syncRoot)
			{
				if (connectCount > 0)
					connectCount--;
				if (connectCount == 0 && mediator != null)
				{
					try
					{
						mediator.Close();
					}
					finally
					{
						mediator = null;
					}
				}
			}
		}

		/// <summary>
		/// Заполняет таблицу строками запроса; поля сопоставляются по имени без учёта регистра.
		/// </summary>
		public void LoadData(DataTable table, PrepQuery query)
		{
			DataTable source = Run(delegate(MPBaseMediator db) { return db.GetDir(query, false, 0); });
			table.BeginLoadData();
			foreach (DataRow sourceRow in source.Rows)
			{
				DataRow row = table.NewRow();
				foreach (DataColumn column in table.Columns)
				{
					int index = source.Columns.IndexOf(column.ColumnName);
					if (index >= 0 && sourceRow[index] != DBNull.Value)
						row[column] = Convert.ChangeType(sourceRow[index], column.DataType);
				}
				table.Rows.Add(row);
			}
			table.EndLoadData();
			table.AcceptChanges();
		}

		/// <summary>
		/// Записывает строки таблицы (новые и изменённые записи по первичному ключу).
		/// </summary>
		public void SaveData(DataTable table)
		{
			Run(delegate(MPBaseMediator db) { return db.UpdateDir(table); });
		}

		public object GetScalar(PrepQuery query)
		{
			return Run(delegate(MPBaseMediator db) { return db.GetScalar(query); });
		}

		public int ExecuteNonQuery(PrepQuery query)
		{
			return Run(delegate(MPBaseMediator db) { return db.ExecuteNonQuery(query); });
		}

		/// <summary>
		/// Следующий ключ таблицы (резерв ключей базы).
		/// </summary>
		public int GetNextID(string tableName, string fieldName)
		{
			return Run(delegate(MPBaseMediator db) { return db.ReservePK(tableName, fieldName); });
		}

		/// <summary>
		/// Открывает транзакцию; соединение держится открытым до Commit или Rollback.
		/// </summary>
		public void BeginTransaction()
		{
			lock (syncRoot)
			{
				Connect();
				try
				{
					mediator.BeginTransaction();
				}
				catch
				{
					Disconnect();
					throw;
				}
			}
		}

		public void Commit()
		{
			EndTransaction(true);
		}

		public void Rollback()
		{
			EndTransaction(false);
		}

		private void EndTransaction(bool commit)
		{
			lock (syncRoot)
			{
				if (mediator == null)
					throw new InvalidOperationException(CoreStrings.TransactionIsNotOpened);
				try
				{
					mediator.EndTransaction(commit);
				}
				finally
				{
					Disconnect();
				}
			}
		}

		private delegate T Operation<T>(MPBaseMediator db);

		private T Run<T>(Operation<T> operation)
		{
			lock (syncRoot)
			{
				Connect();
				try
				{
					return operation(mediator);
				}
				finally
				{
					Disconnect();
				}
			}
		}

		private static MPBaseMediator Open()
		{
			MPBaseMediator db = new MPBaseMediator();
			db.Open(null, false, false);
			return db;
		}
	}
}
