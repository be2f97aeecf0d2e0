/*
 * Reads index, foreign key and primary key metadata for a table through a PostgreDB instance. It
 * returns the results as IndexInfo or ForeignKeyInfo arrays or as a key name. Each public method
 * builds query text against views named all_indexes, all_ind_columns, all_constraints and
 * all_cons_columns and runs it through the database. For indexes and foreign keys it then issues
 * one more query per result row to get the columns. Names are embedded as quoted literals with
 * single quotes doubled, and the parameter collection sent with each query stays empty.
 */
using System.Data;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
    /// <summary>
    /// Класс для получения схемы базы данных
    /// </summary>
    internal sealed class SchemaProvider : ISchemaProvider
    {
        #region Constants
        const string PRM_TABLE_NAME1 = "PRM_TABLE_NAME1";
        const string PRM_INDEX_NAME = "PRM_INDEX_NAME";
        const string PRM_FK_NAME = "PRM_FK_NAME";
        #endregion

        #region Fields
        /// <summary>
        /// The database every query runs through. It is set once in the constructor and shared by
        /// all methods.
        /// </summary>
        PostgreDB dataBase;
        #endregion
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="dataBase">база данных</param>
        internal SchemaProvider(PostgreDB dataBase)
        {
            this.dataBase = dataBase;
        }

        #region ISchemaProvider Members

        /// <summary>
        /// Загрузка информации об индексах
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns>Массив IndexInfo</returns>
        public IndexInfo[] LoadIndexInfo(string tableName)
        {
            // One query lists the table's indexes, then LoadIndexColumns runs one further query
            // per index. A table with 5 indexes therefore costs 6 round trips.
            PrepQuery query = GetTableIndexListQuery(tableName);
            DataTable dt = dataBase.GetDir(query, false, true);
            List<IndexInfo> indexList = new List<IndexInfo>();
            foreach (DataRow row in dt.Rows)
            {
                string indexName = (string)row["index_name"];
                object isUnique = row["uniqueness"];
                bool unique = true;
                // Uniqueness is true only for the text UNIQUE in any letter case. DBNull or any
                // other value, such as NONUNIQUE, counts as non-unique.
                if (isUnique is System.DBNull || string.Compare((string)isUnique, "UNIQUE", true) != 0)
                    unique = false;
                indexList.Add(new IndexInfo(tableName, indexName, unique, LoadIndexColumns(tableName, indexName)));
            }
            return indexList.ToArray();
        }

        /// <summary>
        /// Загрузка информации об индексах
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="isUnique">Признак уникальности/нет</param>
        /// <returns>Массив IndexInfo</returns>
        public IndexInfo[] LoadIndexInfo(string tableName, bool isUnique)
        {
            // Loads all indexes, then keeps those whose IsUnique equals the flag, in the order
            // they were loaded. The filtering happens in memory, not in SQL.
            IndexInfo[] arr = LoadIndexInfo(tableName);
            List<IndexInfo> indexList = new List<IndexInfo>();
            foreach (IndexInfo ii in arr)
            {
                if (isUnique == ii.IsUnique)
                    indexList.Add(ii);
            }
            return indexList.ToArray();
        }

        /// <summary>
        /// Загрузка информации о внешних ключах
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns>Массив ForeignKeyInfo</returns>
        public ForeignKeyInfo[] LoadForeignKeyInfo(string tableName)
        {
            // Lists the table's constraints of type R, then loads each one's columns and
            // referenced table with a separate query through LoadFK.
            PrepQuery query = GetTableFKListQuery(tableName);
            DataTable dt = dataBase.GetDir(query, false, true);
            List<ForeignKeyInfo> fkList = new List<ForeignKeyInfo>();
            foreach (DataRow row in dt.Rows)
            {
                fkList.Add(LoadFK(tableName, (string)row["constraint_name"]));
            }
            return fkList.ToArray();
        }

        /// <summary>
        /// Загрузка имени первичного ключа
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns>Имя первичного ключа</returns>
        public string LoadPKName(string tableName)
        {
            PrepQuery query = GetTablePKNameQuery(tableName);
            object res = ((IMPDbCommandExecuter)dataBase).GetScalar(query);
            // A missing key, whether null or DBNull, yields an empty string rather than null, so
            // callers test for empty.
            if (res == null || res is System.DBNull)
                return "";
            return (string)res;
        }

        #endregion

        #region Misc Methods


        /// <summary>
        /// Загрузка информации о внешнем ключе
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="fkName">Имя внешнего ключа</param>
        /// <returns></returns>
        private ForeignKeyInfo LoadFK(string tableName, string fkName)
        {
            PrepQuery query = GetTableFKColumnsListQuery(tableName, fkName);
            DataTable dt = dataBase.GetDir(query, false, true);
            // A key with no column rows is reported as an error naming the key, instead of
            // returning an empty ForeignKeyInfo.
            if (dt.Rows.Count == 0)
                throw new MPDbException(string.Format(global::PostgreDB.CultureStrings.FKRefNotFound, fkName));

            string[] cols = new string[dt.Rows.Count];
            string[] refCols = new string[dt.Rows.Count];
            // The referenced table is read from the first row only. Every row comes from the same
            // constraint and therefore names the same referenced constraint.
            string refTableName = (string)dt.Rows[0]["references_table"];
            string curTableName = tableName;
            // cols and refCols are index-aligned: row i pairs a local column with the referenced
            // column matched on position in the SQL. For a two-column key, rows (a, x) and (b, y)
            // give cols [a, b] and refCols [x, y].
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                cols[i] = (string)dt.Rows[i]["column_name"];
                refCols[i] = (string)dt.Rows[i]["references_field"];
            }
            return new ForeignKeyInfo(fkName, refTableName, curTableName, cols, refCols);
        }

        /// <summary>
        /// Загрузка имен полей индекса
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="indexName">Имя индекса</param>
        /// <returns></returns>
        private string[] LoadIndexColumns(string tableName, string indexName)
        {
            // Rows are ordered by COLUMN_POSITION, so the array follows the index key order.
            PrepQuery query = GetTableIndexColumnsQuery(tableName, indexName);
            DataTable dt = dataBase.GetDir(query, false, true);
            List<string> indexColumnList = new List<string>();
            foreach (DataRow row in dt.Rows)
            {
                indexColumnList.Add((string)row["column_name"]);
            }
            return indexColumnList.ToArray();
        }

        /// <summary>
        /// Экранирование строкового литерала SQL
        /// </summary>
        /// <param name="value">Значение</param>
        /// <returns></returns>
        private static string EscapeLiteral(string value)
        {
            // Doubles single quotes so a value such as it's becomes it''s inside a quoted literal.
            // Null is returned as null, which string.Format renders as an empty literal.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

        #region SQL
        /// <summary>
        /// Создание SQL (список индексов)
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns></returns>
        private static PrepQuery GetTableIndexListQuery(string tableName)
        {
            QueryParamCollection paramList = new QueryParamCollection();
            // Index rows are kept only where generated is 'N'. The table name is compared exactly
            // as passed, with no case folding.
            return new PrepQuery(string.Format(@"SELECT index_name, uniqueness FROM all_indexes WHERE table_name = '{0}' AND generated = 'N'", EscapeLiteral(tableName)), paramList);
        }

        /// <summary>
        /// Создание SQL (поля индекса)
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="indexName">Имя индекса</param>
        /// <returns></returns>
        private static PrepQuery GetTableIndexColumnsQuery(string tableName, string indexName)
        {
            QueryParamCollection paramList = new QueryParamCollection();
            // The table and the index name are both needed, since the filter is applied on both
            // columns.
            return new PrepQuery(string.Format(@"SELECT * FROM all_ind_columns WHERE table_name = '{0}' and index_name='{1}' order by COLUMN_POSITION", EscapeLiteral(tableName), EscapeLiteral(indexName)), paramList);
        }

        /// <summary>
        /// Создание SQL (список внешних ключей)
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns></returns>
        private static PrepQuery GetTableFKListQuery(string tableName)
        {
            QueryParamCollection paramList = new QueryParamCollection();
            return new PrepQuery(string.Format(
    @"SELECT alc.constraint_name 
 FROM all_constraints alc
WHERE alc.table_name = '{0}' 
 AND alc.constraint_type='R'", EscapeLiteral(tableName)), paramList);
        }

        /// <summary>
        /// Создание SQL (поля внешнего ключа)
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="fkName">Имя внешнего ключа</param>
        /// <returns></returns>
        private static PrepQuery GetTableFKColumnsListQuery(string tableName, string fkName)
        {
            QueryParamCollection paramList = new QueryParamCollection();
            // Joins each key column to its constraint, then through r_constraint_name and r_owner
            // to the referenced constraint and its columns. The position equality pairs the nth
            // local column with the nth referenced one. The aliases references_table and
            // references_field are the names LoadFK reads.
            return new PrepQuery(string.Format(
                   @"SELECT    alc.search_condition,alc.table_name,cols.column_name,cols.position,r_alc.table_name as references_table,
                 r_cols.column_name as references_field,r_cols.position as references_field_position
FROM all_cons_columns cols 
LEFT JOIN all_constraints alc
       ON alc.constraint_name = cols.constraint_name
      AND alc.owner = cols.owner 
LEFT JOIN all_constraints r_alc
       ON alc.r_constraint_name = r_alc.constraint_name
      AND alc.r_owner = r_alc.owner 
LEFT JOIN all_cons_columns r_cols
       ON r_alc.constraint_name = r_cols.constraint_name
      AND r_alc.owner = r_cols.owner 
      AND cols.position = r_cols.position 
WHERE    alc.constraint_name = cols.constraint_name
     AND alc.table_name = '{0}'
     AND alc.constraint_name='{1}'", EscapeLiteral(tableName), EscapeLiteral(fkName)), paramList);
        }

        /// <summary>
        /// Создание SQL (имя первичного ключа)
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns></returns>
        private static PrepQuery GetTablePKNameQuery(string tableName)
        {
            QueryParamCollection paramList = new QueryParamCollection();
            // Type P selects the primary key constraint. When no row matches, LoadPKName returns
            // an empty string.
            return new PrepQuery(string.Format(
    @"SELECT alc.constraint_name 
 FROM all_constraints alc
WHERE alc.table_name = '{0}' 
 and alc.constraint_type='P'", EscapeLiteral(tableName)), paramList);
        }
        #endregion
    }
}
