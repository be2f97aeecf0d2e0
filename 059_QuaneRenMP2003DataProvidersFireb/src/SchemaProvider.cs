/*
 * Reads index, foreign-key and primary-key metadata for a Firebird table by querying the RDB$
 * system tables through one helper, Select, which binds either an upper-cased table name or an
 * index name as its single parameter. Index and foreign-key lookups run one query for the list,
 * then one more per index to fetch its columns in position order, so a table with N indexes costs
 * N+1 queries. Names come back blank-padded from the system tables and are trimmed before use.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	/// <summary>
	/// Indexes, foreign keys and primary key of Firebird tables, read from the system tables.
	/// </summary>
	internal sealed class SchemaProvider : ISchemaProvider
	{
		/// <summary>
		/// These names must match the :PRM_TABLE_NAME and :PRM_INDEX_NAME placeholders in the
		/// queries, because Select binds its one parameter under one of them.
		/// </summary>
		private const string PRM_TABLE_NAME = "PRM_TABLE_NAME";
		private const string PRM_INDEX_NAME = "PRM_INDEX_NAME";

		private IMPDbCommandExecuter dataBase;

		internal SchemaProvider(FireBirdDB dataBase)
		{
			this.dataBase = dataBase;
		}

		#region ISchemaProvider Members

		public IndexInfo[] LoadIndexInfo(string tableName)
		{
			DataTable dt = this.Select(
				"select RDB$INDEX_NAME, RDB$UNIQUE_FLAG from RDB$INDICES where RDB$RELATION_NAME = :PRM_TABLE_NAME "
				+ "order by RDB$INDEX_NAME", tableName, null);
			List<IndexInfo> indexList = new List<IndexInfo>();
			foreach (DataRow row in dt.Rows)
			{
				// System-table name columns are fixed-length and padded with blanks, so the trim
				// is needed for the name to match in the column query that follows.
				string indexName = ((string)row[0]).Trim();
				// A null flag, or any value other than 1, counts as not unique.
				bool unique = !(row[1] is System.DBNull) && System.Convert.ToInt32(row[1]) == 1;
				indexList.Add(new IndexInfo(tableName, indexName, unique, this.LoadIndexColumns(indexName)));
			}
			return indexList.ToArray();
		}

		/// <summary>
		/// Loads every index through the other overload and keeps those whose uniqueness equals
		/// isUnique, so it runs the same queries as the full list.
		/// </summary>
		public IndexInfo[] LoadIndexInfo(string tableName, bool isUnique)
		{
			List<IndexInfo> indexList = new List<IndexInfo>();
			foreach (IndexInfo ii in this.LoadIndexInfo(tableName))
			{
				if (ii.IsUnique == isUnique)
				{
					indexList.Add(ii);
				}
			}
			return indexList.ToArray();
		}

		public ForeignKeyInfo[] LoadForeignKeyInfo(string tableName)
		{
			DataTable dt = this.Select(
				"select rc.RDB$CONSTRAINT_NAME, rc.RDB$INDEX_NAME, ri.RDB$FOREIGN_KEY from RDB$RELATION_CONSTRAINTS rc "
				+ "join RDB$INDICES ri on ri.RDB$INDEX_NAME = rc.RDB$INDEX_NAME "
				+ "where rc.RDB$RELATION_NAME = :PRM_TABLE_NAME and rc.RDB$CONSTRAINT_TYPE = 'FOREIGN KEY' "
				+ "order by rc.RDB$CONSTRAINT_NAME", tableName, null);
			List<ForeignKeyInfo> fkList = new List<ForeignKeyInfo>();
			foreach (DataRow row in dt.Rows)
			{
				// RDB$FOREIGN_KEY names the index the constraint references; that index's table is
				// looked up next, and if none is found MPDbException is thrown with the constraint
				// name.
				string refIndex = ((string)row[2]).Trim();
				DataTable refTable = this.Select(
					"select RDB$RELATION_NAME from RDB$INDICES where RDB$INDEX_NAME = :PRM_INDEX_NAME", null, refIndex);
				if (refTable.Rows.Count == 0)
				{
					throw new MPDbException(string.Format(CultureStrings.FKRefNotFound, ((string)row[0]).Trim()));
				}
				// Both column lists are ordered by segment position, so the nth local column pairs
				// with the nth referenced column.
				fkList.Add(new ForeignKeyInfo(((string)row[0]).Trim(), ((string)refTable.Rows[0][0]).Trim(), tableName,
					this.LoadIndexColumns(((string)row[1]).Trim()), this.LoadIndexColumns(refIndex)));
			}
			return fkList.ToArray();
		}

		public string LoadPKName(string tableName)
		{
			DataTable dt = this.Select(
				"select RDB$CONSTRAINT_NAME from RDB$RELATION_CONSTRAINTS where RDB$RELATION_NAME = :PRM_TABLE_NAME "
				+ "and RDB$CONSTRAINT_TYPE = 'PRIMARY KEY'", tableName, null);
			// A table with no primary key yields an empty string, not null.
			if (dt.Rows.Count == 0)
			{
				return "";
			}
			return ((string)dt.Rows[0][0]).Trim();
		}

		#endregion

		private string[] LoadIndexColumns(string indexName)
		{
			DataTable dt = this.Select(
				"select RDB$FIELD_NAME from RDB$INDEX_SEGMENTS where RDB$INDEX_NAME = :PRM_INDEX_NAME "
				+ "order by RDB$FIELD_POSITION", null, indexName);
			string[] cols = new string[dt.Rows.Count];
			for (int i = 0; i < cols.Length; i++)
			{
				cols[i] = ((string)dt.Rows[i][0]).Trim();
			}
			return cols;
		}

		/// <summary>
		/// Runs a query on the system tables with the table name or the index name as its parameter.
		/// </summary>
		private DataTable Select(string query, string tableName, string indexName)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			// Callers pass exactly one of the two names; if both are given the table name wins,
			// and if both are null the ToUpper call throws.
			string name = (tableName != null) ? PRM_TABLE_NAME : PRM_INDEX_NAME;
			// Upper-casing means only names stored in upper case, as unquoted Firebird identifiers
			// are, will match.
			QueryParam param = new QueryParam("", "", name, ((tableName != null) ? tableName : indexName).ToUpper());
			param.DbType = DbType.String;
			param.Size = 63;
			parameters.Add(param);
			return this.dataBase.GetDir(new PrepQuery(query, parameters), false);
		}
	}
}
