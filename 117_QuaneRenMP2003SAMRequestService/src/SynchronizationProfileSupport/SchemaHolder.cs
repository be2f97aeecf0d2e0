/*
 * Answers whether a table has a column. It reads the table's column list once, through a query
 * whose condition returns no rows, and caches it per table name ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SynchronizationProfileSupport
{
	/// <summary>
	/// Поля таблиц базы, читаются при первом обращении к таблице.
	/// </summary>
	public class SchemaHolder
	{
		private IDbContextManager contextManager;
		private Dictionary<string, List<string>> tables = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

		public SchemaHolder(IDbContextManager contextManager)
		{
			if (contextManager == null)
				throw new ArgumentNullException("contextManager");
			this.contextManager = contextManager;
		}

		public bool HasField(string tableName, string fieldName)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			if (fieldName == null)
				throw new ArgumentNullException("fieldName");
			List<string> fields;
			// Only the first call for a table reaches the database; later calls, including those
			// for other fields, use the cached list.
			if (!tables.TryGetValue(tableName, out fields))
			{
				fields = new List<string>();
				using (IDbAccessContext context = contextManager.CreateContext())
				{
					DataTable table = context.ExecSql(new PrepQuery("SELECT * FROM " + tableName + " WHERE 1=0", new QueryParamCollection()));
					foreach (DataColumn column in table.Columns)
						fields.Add(column.ColumnName);
				}
				tables.Add(tableName, fields);
			}
			// Field names are also compared ignoring case, so "Name" matches a column named NAME.
			return fields.Exists(delegate(string name)
			{
				return string.Compare(name, fieldName, StringComparison.OrdinalIgnoreCase) == 0;
			});
		}
	}
}
