/*
 * Collects named parameters for one table, naming each parameter after its field, and builds a
 * matching insert statement. Fields keep their order of addition, so A then B gives "insert into T
 * (A, B) values (:A, :B)".
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Параметры строки одной таблицы (имя параметра = имя поля) и insert по ним.
	/// </summary>
	internal class QueryParamCollectionBuilder
	{
		private readonly string table;
		private readonly List<string> fields = new List<string>();
		private readonly QueryParamCollection collection = new QueryParamCollection();

		public QueryParamCollectionBuilder(string table)
		{
			this.table = table;
		}

		public void Add(string field, object value)
		{
			fields.Add(field);
			// Null values are sent as DBNull.
			collection.Add(new QueryParam(table, field, field, value ?? DBNull.Value));
		}

		public QueryParamCollection Collection
		{
			get { return collection; }
		}

		public string InsertSql()
		{
			return String.Format("insert into {0} ({1}) values (:{2})", table,
				String.Join(", ", fields.ToArray()), String.Join(", :", fields.ToArray()));
		}
	}
}
