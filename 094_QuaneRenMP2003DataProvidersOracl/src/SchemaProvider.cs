/*
 * Reads Oracle schema metadata for one table (its indexes, its foreign keys and its primary-key
 * name) by building SQL text against the all_indexes, all_ind_columns, all_constraints and
 * all_cons_columns dictionary views and running it through the OracleDB given at construction.
 * Names are embedded as quoted literals after EscapeLiteral, and the QueryParamCollection passed
 * with each query is left empty. Indexes and foreign keys load in two steps: a list query, then
 * one detail query per item, so a table with three indexes costs four round trips. Three plain
 * data structs follow the provider.
 */
namespace QuaneRen.MP2003.DataProviders.OracleDataProvider
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.OracleClient;

    using Globals;


    internal sealed class SchemaProvider : ISchemaProvider
    {
        private const string PRM_TABLE_NAME1 = "PRM_TABLE_NAME1";
        private const string PRM_INDEX_NAME = "PRM_INDEX_NAME";
        private const string PRM_FK_NAME = "PRM_FK_NAME";

        OracleDB dataBase;
        static SchemaProvider()
        {
        }

        internal SchemaProvider(OracleDB dataBase)
        {
            this.dataBase = dataBase;
        }

        /// <summary>
        /// Builds one IndexInfo per non-generated index row, each with its own column query.
        /// IsUnique is true only when uniqueness equals "UNIQUE" ignoring case, so DBNull or
        /// "NONUNIQUE" both give false.
        /// </summary>
        public IndexInfo[] LoadIndexInfo(string tableName)
        {
            PrepQuery pq = GetTableIndexListQuery(tableName);
            DataTable dt;
            dt = dataBase.GetDir(pq, false, true);
            List<IndexInfo> ret = new List<IndexInfo>();
            foreach (DataRow row in dt.Rows)
            {
                string indName = (string)row["index_name"];
                object uniqObject = row["uniqueness"];
                bool uniq = true;
                if (uniqObject is DBNull || string.Compare((string)uniqObject, "UNIQUE", true) != 0)
                    uniq = false;
                ret.Add(new IndexInfo(tableName, indName, uniq, LoadIndexColumns(tableName, indName)));
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Filters the full result in memory, so the column queries still run for every index,
        /// including those that are dropped.
        /// </summary>
        public IndexInfo[] LoadIndexInfo(string tableName, bool isUnique)
        {
            IndexInfo[] all = LoadIndexInfo(tableName);
            List<IndexInfo> filtered = new List<IndexInfo>();
            foreach (IndexInfo i in all)
                if (isUnique == i.IsUnique)
                    filtered.Add(i);

            return filtered.ToArray();
        }

        /// <summary>
        /// Each referential constraint name is expanded by LoadFK, so one constraint with no column
        /// rows makes the whole call throw.
        /// </summary>
        public ForeignKeyInfo[] LoadForeignKeyInfo(string tableName)
        {
            PrepQuery pq = GetTableFKListQuery(tableName);
            DataTable dt = dataBase.GetDir(pq, false, true);
            List<ForeignKeyInfo> ret = new List<ForeignKeyInfo>();

            foreach (DataRow row in dt.Rows)
            {
                ret.Add(LoadFK(tableName, (string)row["constraint_name"]));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Returns "" rather than null when no primary-key row exists, whether GetScalar yields
        /// null or DBNull.
        /// </summary>
        public string LoadPKName(string tableName)
        {
            object retObject = ((IMPDbCommandExecuter)dataBase).GetScalar(GetTablePKNameQuery(tableName));
            if (retObject == null || retObject is DBNull)
                return "";
            else
                return (string)retObject;
        }

        /// <summary>
        /// Turns the column rows of one foreign key into index-aligned arrays: columns[i] is the
        /// local column and refColumns[i] the referenced column from the same row. The referenced
        /// table is read from the first row only. Note the argument order: key name, referenced
        /// table, then owning table.
        /// </summary>
        private ForeignKeyInfo LoadFK(string tableName, string fkName)
        {
            PrepQuery pq = GetTableFKColumnsListQuery(tableName, fkName);
            DataTable dt = dataBase.GetDir(pq, false, true);
            // An empty result means the constraint was not found for this table, which is reported
            // as an MPDbException with a localized message.
            if (dt.Rows.Count == 0)
            {
                throw new MPDbException(string.Format(CultureStrings.FKRefNotFound, fkName));
            }


            string[] columns, refColumns;
            columns = new string[dt.Rows.Count];
            refColumns = new string[dt.Rows.Count];
            string refFK = (string)dt.Rows[0]["references_table"];
            string fk = tableName;

            for (int i = 0; i < dt.Rows.Count; i++)
            {
                columns[i] = (string)dt.Rows[i]["column_name"];
                refColumns[i] = (string)dt.Rows[i]["references_field"];
            }
            return new ForeignKeyInfo(fkName, refFK, fk, columns, refColumns);
        }

        private string[] LoadIndexColumns(string tableName, string indexName)
        {
            PrepQuery pq = GetTableIndexColumnsQuery(tableName, indexName);
            DataTable dt;
            dt = dataBase.GetDir(pq, false, true);
            List<string> ret = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                ret.Add((string)row["column_name"]);
            }
            return ret.ToArray();
        }

        /// <summary>
        /// Doubles each single quote so the value cannot close the surrounding SQL literal; for
        /// example, O'Neil becomes O''Neil. A null stays null, and string.Format then renders it as
        /// an empty literal.
        /// </summary>
        private static string EscapeLiteral(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private static PrepQuery GetTableIndexListQuery(string tableName)
        {
            QueryParamCollection pr = new QueryParamCollection();
            // generated = 'N' keeps only indexes not named by the system. Names are compared
            // exactly as stored, and the query has no owner filter.
            string retQuery = string.Format("SELECT index_name, uniqueness FROM all_indexes WHERE table_name = '{0}' AND generated = 'N'",
                EscapeLiteral(tableName));
            return new PrepQuery(retQuery, pr);
        }

        private static PrepQuery GetTableIndexColumnsQuery(string tableName, string indexName)
        {
            QueryParamCollection pr = new QueryParamCollection();

            // ORDER BY COLUMN_POSITION keeps the index's column order. Only column_name is read
            // from the selected columns.
            string retQuery = string.Format("SELECT * FROM all_ind_columns WHERE table_name = '{0}' and index_name='{1}' order by COLUMN_POSITION",
                EscapeLiteral(tableName), EscapeLiteral(indexName));
            return new PrepQuery(retQuery, pr);
        }

        private static PrepQuery GetTableFKListQuery(string tableName)
        {
            QueryParamCollection pr = new QueryParamCollection();
            // constraint_type 'R' selects referential (foreign key) constraints.
            string retQuery = "" +
            "SELECT alc.constraint_name " +
            " FROM all_constraints alc" +
            " WHERE alc.table_name = '{0}' " +
            " AND alc.constraint_type='R'";
            retQuery = string.Format(retQuery, EscapeLiteral(tableName));
            return new PrepQuery(retQuery, pr);
        }

        private static PrepQuery GetTableFKColumnsListQuery(string tableName, string fkName)
        {
            QueryParamCollection pr = new QueryParamCollection();
            // The join chain goes from each local column to its own constraint, then through
            // r_constraint_name/r_owner to the referenced constraint, then to that constraint's
            // column at the same position. A key on (A,B) referencing (X,Y) yields the rows A–X
            // and B–Y. The query has no ORDER BY, so the pair order follows the rows as returned.
            string retQuery = "" +
            "SELECT    " +
            "alc.search_condition,alc.table_name,cols.column_name,cols.position" +
            ",r_alc.table_name as references_table" +
            ", r_cols.column_name as references_field" +
            ",r_cols.position as references_field_position" +
            " FROM all_cons_columns cols" +
            " LEFT JOIN" +
            " all_constraints alc  ON    alc.constraint_name = cols.constraint_name  AND alc.owner = cols.owner" +
            " LEFT JOIN" +
            " all_constraints r_alc ON    alc.r_constraint_name = r_alc.constraint_name  AND    alc.r_owner = r_alc.owner" +
            " LEFT JOIN" +
            " all_cons_columns r_cols" +
            "  ON    r_alc.constraint_name = r_cols.constraint_name" +
            "  AND    r_alc.owner = r_cols.owner" +
            "  AND   cols.position = r_cols.position" +
            " WHERE alc.constraint_name = cols.constraint_name " +
            " AND alc.table_name = '{0}' AND alc.constraint_name='{1}'";
            retQuery = string.Format(retQuery, EscapeLiteral(tableName), EscapeLiteral(fkName));
            return new PrepQuery(retQuery, pr);
        }

        private static PrepQuery GetTablePKNameQuery(string tableName)
        {
            QueryParamCollection pr = new QueryParamCollection();
            // constraint_type 'P' selects the primary-key constraint, whose name GetScalar
            // returns.
            string retQuery = "" +
            "SELECT alc.constraint_name " +
            " FROM all_constraints alc" +
            " WHERE alc.table_name = '{0}' and alc.constraint_type='P'";
            retQuery = string.Format(retQuery, EscapeLiteral(tableName));
            return new PrepQuery(retQuery, pr);
        }
    }


    /// <summary>
    /// Describes one column's type. This struct and the two that follow are only declared here and
    /// are not used by SchemaProvider.
    /// </summary>
    internal struct BaseColTypeInfo
    {
        public int ordinal;
        public string fieldName;
        public OracleType DataType;
        public bool hasPrecision;
        public byte Precision;
        public byte Scale;
        public int MaxLength;
    }

    internal struct ColInfo
    {
        public int index;
        public bool isPrimaryKey;
    }



    internal struct ConnectionParam
    {
        public bool inTransaction;
        public OracleConnection dbConn;
        public OracleTransaction dbTrans;
    }
}
