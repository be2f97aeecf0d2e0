/*
 * Static helpers for a PostgreSQL data provider, built on Npgsql. They read a table's column
 * metadata from information_schema, turn it into typed Npgsql parameters, compose SELECT and
 * UPDATE text and map between PostgreSQL type names, NpgsqlDbType, DbType and CLR types. Commands
 * come from CreateNewCommand, which joins the connection's transaction when one is active. Column
 * metadata (FillColumnsType) feeds parameter creation in both MarkRecordsAsRead and
 * FillParameterCollection. Failures are logged and rethrown as MPDbException. Process-wide state
 * is a sale-area query table loaded once and a lock-guarded cache of DataTable schemas.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using Npgsql;
using NpgsqlTypes;
using PostgreDB;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
	internal sealed class PostgreBaseHelper
	{
	
		/// <summary>
		/// Builds a three-line text of the exception type, message and source, used as the message
		/// of the wrapping MPDbException.
		/// </summary>
		public static string FormatError(NpgsqlException e)
		{
			return "ExceptionType: " + e.GetType() + Environment.NewLine + 
					  "Message: " + e.Message + Environment.NewLine + 
					  "Source: " + e.Source;
		}
		
		/// <summary>
		/// Same layout as the overload above with a fourth "Additional Info" line carrying the
		/// caller's text.
		/// </summary>
		public static string FormatError(NpgsqlException e, string userInfo)
		{
			return "ExceptionType: " + e.GetType() + Environment.NewLine + 
					  "Message: " + e.Message + Environment.NewLine + 
					  "Source: " + e.Source + Environment.NewLine + 
					  "Additional Info: " + userInfo;
		}
		
		/// <summary>
		/// Sets UPDATENUM=1 on every row of sourceTable in the database, matching rows by the
		/// DataTable's primary key. It prepares one statement and runs it once per row. A missing
		/// primary key throws MPDbException without reaching the catch, which wraps only
		/// NpgsqlException.
		/// </summary>
		public static void MarkRecordsAsRead(DataTable sourceTable, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema)
		{
			
			// An empty table returns before any command is created or any schema query is run.
			if (sourceTable.Rows.Count == 0) return;
			try
			{
				using (NpgsqlCommand cmdMarkRead = CreateNewCommand(cnParam))
				{
					NpgsqlParameterCollection cmdMarkReadParams = cmdMarkRead.Parameters;
					DataColumn[] pk = sourceTable.PrimaryKey;
					if (pk.Length == 0)
					{
						string message = string.Format(CultureStrings.ErrMarkRead, sourceTable.TableName);
						Log.Write(message, Log.MessageType.Error, null);
						throw new MPDbException(message);
					}
					// colsInfo is indexed by database ordinal_position order, so this relies on
					// the DataTable's column ordinals matching the table's column order in the
					// database.
					BaseColTypeInfo[] colsInfo = FillColumnsType(sourceTable.TableName, cnParam);
					// For key columns ID and CODE the text becomes "update T set UPDATENUM=1 where
					// ID=:ID and CODE=:CODE".
					StringBuilder sbMarkRead = new StringBuilder("update " + 
						sourceTable.TableName + " set UPDATENUM=1 where ");
					bool needAnd = false;
					for (int i=0; i<pk.Length; i++)
					{
						if (needAnd) sbMarkRead.Append(" and ");
						needAnd = true;
						sbMarkRead.Append(pk[i].ColumnName);
						sbMarkRead.Append("=:");
						sbMarkRead.Append(pk[i].ColumnName);
						StringBuilder sbParamName = new StringBuilder(":");
						sbParamName.Append(pk[i].ColumnName);
						// Parameters are added in the same order as pk, so the positional
						// Parameters[i] used in the row loop below lines up with pk[i].
						BaseColTypeInfo colType = colsInfo[pk[i].Ordinal];
						int maxSize = pk[i].MaxLength;
						// DataColumn.MaxLength is -1 when no limit is set, so it is clamped to 0
						// before being passed as the parameter size.
						if (maxSize < 0) maxSize = 0;
						NpgsqlParameter param = new NpgsqlParameter(sbParamName.ToString(), colType.DataType, maxSize);
						if (colType.hasPrecision)
						{
							param.Precision = colType.Precision;
							param.Scale = colType.Scale;
						}
						cmdMarkReadParams.Add(param);
					}
					cmdMarkRead.CommandText = sbMarkRead.ToString();
					// Prepared once after all parameters exist; each row then only swaps values
					// and executes.
					cmdMarkRead.Prepare();
					foreach(DataRow dbRow in sourceTable.Rows)
					{
						for (int i=0; i<pk.Length; i++)
						cmdMarkRead.Parameters[i].Value = dbRow[pk[i].Ordinal];
			
						cmdMarkRead.ExecuteNonQuery();
					}
				}
			}
			catch (NpgsqlException sqlExc)
			{
				string procMessage = FormatError(sqlExc);
				Log.Write(sqlExc, null);
				throw new MPDbException(procMessage, sqlExc);
			}
		
		}
		
		/// <summary>
		/// Constructs query text for dir-building
		/// </summary>
		/// <param name="dirName">Directory name</param>
		/// <param name="condWhere">WHERE part of the query</param>
		/// <param name="condOrder">ORDER BY part of the query</param>
		/// <param name="saleAreaID">Identifier of the sales area</param>
		public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID)
		{
		    return GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID, 0);
		}

		/// <summary>
		/// Builds a SELECT over dirName. If saleAreaID is non-empty and not "0", and a sale-area
		/// template exists for the upper-cased name, that template is used with the ID as {0} and
		/// topCount is ignored. Otherwise a plain "select * from" is built.
		/// </summary>
		public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID, int topCount)
		{
			// Upper-casing makes the name match the keys of SAreaQueries and fixes the table name
			// as written into the query.
			dirName = dirName.ToUpper().Trim();
			condWhere = condWhere.Trim();
			condOrder = condOrder.Trim();
			saleAreaID = saleAreaID.Trim();

			bool isSaleArea = false;
			if (saleAreaID.Length > 0 && saleAreaID != "0") isSaleArea = true;
			string queryStr = "";
			
            if (isSaleArea && SAreaQueries.ContainsKey(dirName))
            {
                queryStr = Convert.ToString(SAreaQueries[dirName]);
                queryStr = string.Format(queryStr, saleAreaID);
                // The extra condition is appended with " and", so a sale-area template must
                // already end inside a WHERE clause.
                if (condWhere.Trim().Length != 0)
                    queryStr += string.Format(" and ({0}) ", condWhere);
            }    
			
			else
			{
                // Example without sale area: dirName " goods ", condWhere "price>0", condOrder
                // "name", topCount 0 gives "select * from GOODS where (price>0) order by name".
                if (topCount > 0)
                    queryStr = string.Format("select * from {1} LIMIT {0}", topCount, dirName);
                else
				    queryStr = "select * from " + dirName;

				if (condWhere.Length != 0) queryStr = queryStr + " where (" + condWhere + ")";
			}

			if (condOrder.Length != 0) queryStr = queryStr + " order by " + condOrder;

			return queryStr;
		}

		/// <summary>
		/// Case-insensitive linear search that returns the first column whose name matches. It
		/// throws MPDbException when there is no match and never returns a default value.
		/// </summary>
		public static BaseColTypeInfo GetColumn(BaseColTypeInfo[] cols, string colName)
		{
			foreach (BaseColTypeInfo col in cols)
			{
				if (string.Compare(col.fieldName, colName, true) == 0)
				{
					return col;
				}
			}
			throw new MPDbException(string.Format(CultureStrings.ColumnNotFound, colName));
		}

		/// <summary>
		/// Adds one typed parameter per query parameter to sqlParamList. Column-bound parameters
		/// take their type, size and precision from the live schema of their directory; that costs
		/// one information_schema query per directory. Typed parameters take theirs from their
		/// declared DbType.
		/// </summary>
		public static void FillParameterCollection(NpgsqlParameterCollection sqlParamList, PrepQuery prepQuery, ConnectionParam dbConnParam)
		{
			foreach (string dirName in prepQuery.Parameters.GetDirsList())
			{
				BaseColTypeInfo[] colsInfo = PostgreBaseHelper.FillColumnsType(dirName, dbConnParam);
                foreach (QueryParam qParam in prepQuery.Parameters.GetParamList(dirName))
				{
					BaseColTypeInfo colTypeInfo = default(BaseColTypeInfo);
					bool foundColumn = false;
					foreach (BaseColTypeInfo ci in colsInfo)
					{
						if (string.Compare(ci.fieldName, qParam.FieldName, true) == 0)
						{
							foundColumn = true;
							colTypeInfo = ci;
							break;
						}
					}
					// A parameter naming a column absent from its directory stops the whole fill.
					// Parameters added earlier stay in sqlParamList.
					if (!foundColumn)
					{
						MPDbException newExc = new MPDbException(
							string.Format(CultureStrings.DirColumnNotFound, qParam.FieldName, dirName));
						Log.Write(newExc, null);
						throw newExc;
					}
					sqlParamList.Add(PostgreBaseHelper.CreateParameter(colTypeInfo, qParam.ParamName));
				}
			}

			foreach (QueryParam qParam in prepQuery.Parameters.GetTypedParamList())
			{
                // These parameters are not tied to a table column, so fieldName is null and
                // ordinal is -1. DbType.Value on a nullable with no value throws
                // InvalidOperationException.
                BaseColTypeInfo colTypeInfo;
                colTypeInfo.DataType = PostgreBaseHelper.ConvertDbType(qParam.DbType.Value);
				colTypeInfo.fieldName = null;
				colTypeInfo.hasPrecision = qParam.Precision != 0;
				colTypeInfo.MaxLength = qParam.Size;
				colTypeInfo.ordinal = -1;
				colTypeInfo.Precision = qParam.Precision;
				colTypeInfo.Scale = qParam.Scale;
				sqlParamList.Add(PostgreBaseHelper.CreateParameter(colTypeInfo, qParam.ParamName));
			}
		}

		/// <summary>
		/// Copies values from prepQuery into parameters already created by FillParameterCollection.
		/// It strips the leading ':' that CreateParameter puts on every name, so ":price" is looked
		/// up as "price". A null value is sent as DBNull.
		/// </summary>
		public static void FillParamsValue(NpgsqlParameterCollection sqlParamList, PrepQuery prepQuery)
		{
			foreach (NpgsqlParameter param in sqlParamList)
			{
				string paramName = param.ParameterName.Substring(1, param.ParameterName.Length - 1);
				try
				{
					object v = prepQuery.Parameters.GetValue(paramName);
					if (v == null)
						param.Value = DBNull.Value;
					else
						param.Value = v;
				}
				catch (ArgumentException exc)
				{
					string message = string.Format(CultureStrings.ErrSQLParamSearch, paramName, exc.Message);
					Log.Write(message, Log.MessageType.Error, null);
					throw new MPDbException(message, exc);
				}
			}
		}

		public static NpgsqlParameter CreateParameter(BaseColTypeInfo colTypeInfo)
		{
			return CreateParameter(colTypeInfo, colTypeInfo.fieldName);
		}

		/// <summary>
		/// Names the parameter ":" + paramName. A size is given only for a positive MaxLength; the
		/// -1 that FillColumnsType stores for non-character columns means no size. Precision and
		/// scale are set only when hasPrecision is true.
		/// </summary>
		public static NpgsqlParameter CreateParameter(BaseColTypeInfo colTypeInfo, string paramName)
		{
			NpgsqlParameter param = null;
			if (colTypeInfo.MaxLength <= 0)
			{
				param = new NpgsqlParameter(":" + paramName, colTypeInfo.DataType);
			}
			else
			{
				param = new NpgsqlParameter(":"+paramName, colTypeInfo.DataType, colTypeInfo.MaxLength);
			}
			if (colTypeInfo.hasPrecision)
			{
				param.Precision = colTypeInfo.Precision;
				param.Scale = colTypeInfo.Scale;
			}
			return param;
		}

		/// <summary>
		/// Reads the table's columns from information_schema in ordinal_position order into an
		/// array whose index equals each entry's ordinal. An unknown table, or any column whose
		/// data_type GetSqlType cannot map, throws MPDbException.
		/// </summary>
		public static BaseColTypeInfo[] FillColumnsType(string tableName, ConnectionParam cnParam)
		{
			try
			{
				// Lower-casing matches how PostgreSQL stores unquoted identifiers in
				// information_schema. The catalog filter keeps the lookup to the connection's own
				// database.
				tableName = tableName.ToLower();
				using (NpgsqlCommand getQuery = CreateNewCommand(cnParam))
				{
					
					getQuery.CommandText = "select * from information_schema.columns where table_name =:tableName and table_catalog=:tableCatalog order by ordinal_position";
					getQuery.Parameters.AddWithValue(":tableName", tableName);
					getQuery.Parameters.AddWithValue(":tableCatalog", cnParam.dbConn.Database);
					
					DataTable schemaTable = new DataTable("SchemaCols");
					(new NpgsqlDataAdapter(getQuery)).Fill(schemaTable);
					if (schemaTable.Rows.Count == 0)
					{
						string message = string.Format(CultureStrings.ErrSchemaDirNotFound, tableName);
						Log.Write(message, Log.MessageType.Error, null);
						throw new MPDbException(message);
					}
					BaseColTypeInfo[] typesInfo = new BaseColTypeInfo[schemaTable.Rows.Count];
					for (int i=0; i< schemaTable.Rows.Count; i++)
					{
						DataRow schemaRow = schemaTable.Rows[i];
						typesInfo[i].ordinal = i;
						// DataRow lookup by column name falls back to a case-insensitive match, so
						// "COLUMN_NAME" finds information_schema's lower-case column_name.
						typesInfo[i].fieldName = Convert.ToString(schemaRow["COLUMN_NAME"]).Trim();
						
						object max_length_value = schemaRow["CHARACTER_MAXIMUM_LENGTH"];
						
						if (max_length_value is DBNull)
							typesInfo[i].MaxLength = -1;
						else
							typesInfo[i].MaxLength = Convert.ToInt32(max_length_value);
						NpgsqlDbType type = GetSqlType(schemaRow["data_type"].ToString()); 
						typesInfo[i].DataType = type;

						object precision = schemaRow["NUMERIC_PRECISION"];
						object scale = schemaRow["NUMERIC_SCALE"];

						// information_schema reports precision and scale for integer types as
						// well, with scale 0, so hasPrecision is true for integer columns too, not
						// only numeric ones.
						if ((precision is DBNull) || (scale is DBNull))
						{
							typesInfo[i].Precision = 0;
							typesInfo[i].Scale = 0;
							typesInfo[i].hasPrecision = false;
						}
						else
						{
							typesInfo[i].Precision = Convert.ToByte(precision);
							typesInfo[i].Scale = Convert.ToByte(scale);
							typesInfo[i].hasPrecision = true;
						}
					}
					return typesInfo;
				}
			}
			catch (NpgsqlException sqlExc)
			{
				string message = FormatError(sqlExc);
				Log.Write(sqlExc, null);
				throw new MPDbException(message, sqlExc);
			}
		}

		/// <summary>
		/// Maps an Npgsql type to the CLR type its values use. Date, Timestamp, TimestampTZ and
		/// Abstime all map to DateTime, and Bit maps to Boolean. Any other type is logged and
		/// throws.
		/// </summary>
		public static Type GetTypeBySql(NpgsqlDbType dbType)
		{
            switch (dbType)
            {
                case (NpgsqlDbType.Bigint):
                    return typeof(System.Int64);

                case (NpgsqlDbType.Boolean):
                    return typeof(System.Boolean);

                case NpgsqlDbType.Bytea:
                    return typeof(System.Byte[]);
                
                case NpgsqlDbType.Char:
                case NpgsqlDbType.Varchar:
                case NpgsqlDbType.Text:
                    return typeof(System.String);

                case NpgsqlDbType.Date:
                    return typeof(System.DateTime);

                case NpgsqlDbType.Double:
                    return typeof(System.Double);

                case NpgsqlDbType.Integer:
                    return typeof(System.Int32);

                case NpgsqlDbType.Numeric:
                    return typeof(System.Decimal);

                case NpgsqlDbType.Real:
                    return typeof(System.Single);

                case NpgsqlDbType.Smallint:
                    return typeof(System.Int16);

                case NpgsqlDbType.Timestamp:
                    return typeof(DateTime);

                case NpgsqlDbType.TimestampTZ:
                    return typeof(DateTime);

                case NpgsqlDbType.Bit:
                    return typeof(System.Boolean);

                case NpgsqlDbType.Uuid:
                    return typeof(System.Guid);

                case NpgsqlDbType.Xml:
                    return typeof(System.String);

                case NpgsqlDbType.Abstime:
                    return typeof(DateTime);

                default:
                    string msgNotFound = CultureStrings.UnknownFldType + dbType.ToString();
                    Log.Write(msgNotFound, Log.MessageType.Error, null);
                    throw new MPDbException(msgNotFound);
            }
		}

		/// <summary>
		/// Maps a data_type string as information_schema reports it to an NpgsqlDbType, comparing
		/// case-insensitively. An unlisted name is logged and throws, which makes FillColumnsType
		/// fail for the whole table.
		/// </summary>
		public static NpgsqlDbType GetSqlType(string typeName)
		{
            typeName = typeName.ToLower();
			if (typeName.ToLower() == "bytea")
				return NpgsqlDbType.Bytea;
			if (typeName.ToLower() == "bigint")
				return NpgsqlDbType.Bigint;
			if (typeName.ToLower() == "bit")
				return NpgsqlDbType.Bit;
			if (typeName.ToLower() == "boolean")
				return NpgsqlDbType.Boolean;
			// The quoted "\"char\"" is PostgreSQL's internal single-byte char type, while
			// "character" is char(n); both map to Char.
			if (typeName.ToLower() == "\"char\"" || typeName.ToLower() == "character")
				return NpgsqlDbType.Char;
			if (typeName.ToLower() == "datetime" || typeName.ToLower() == "date")
				return NpgsqlDbType.Date;
			if (typeName.ToLower() == "double precision")
				return NpgsqlDbType.Double;
			if (typeName.ToLower() == "numeric")
				return NpgsqlDbType.Numeric;
			if (typeName.ToLower() == "integer")
				return NpgsqlDbType.Integer;
			if (typeName.ToLower() == "real")
				return NpgsqlDbType.Real;
			if (typeName.ToLower() == "smallint")
				return NpgsqlDbType.Smallint;
			if (typeName.ToLower() == "text")
				return NpgsqlDbType.Text;
			if (typeName.ToLower() == "timestamp")
				return NpgsqlDbType.Timestamp;
			if (typeName.ToLower() == "uuid")
				return NpgsqlDbType.Uuid;
			if (typeName.ToLower() == "character varying")
				return NpgsqlDbType.Varchar;
			if (typeName.ToLower() == "xml")
				return NpgsqlDbType.Xml;
            if (typeName.ToLower() == "timestamp without time zone")
                return NpgsqlDbType.Timestamp;
            if (typeName.ToLower() == "timestamp with time zone")
                return NpgsqlDbType.TimestampTZ;

            string msgNotFound = CultureStrings.UnknownFldType + typeName;
            Log.Write(msgNotFound, Log.MessageType.Error, null);
            throw new MPDbException(msgNotFound);

		}

		/// <summary>
		/// Returns a command on cnParam's connection and attaches cnParam.dbTrans only while
		/// inTransaction is set. The caller owns the command and must dispose it.
		/// </summary>
		public static NpgsqlCommand CreateNewCommand(ConnectionParam cnParam)
		{
			try
			{
				NpgsqlCommand newCmd = cnParam.dbConn.CreateCommand();
				if (cnParam.inTransaction) newCmd.Transaction = cnParam.dbTrans;
				return newCmd;
			}
            catch (NpgsqlException sqlExc)
            {
                string message = FormatError(sqlExc);
                Log.Write(sqlExc, null);
                throw new MPDbException(message, sqlExc);
            }
		
		}

		/// <summary>
		/// Sale-area query templates loaded once per process, keyed by upper-case directory name,
		/// with {0} standing for the sale-area ID.
		/// </summary>
		private static readonly Hashtable SAreaQueries = DBConst.GetSAreaQueries();
		private static readonly object SyncSchema = new object();

		/// <summary>
		/// Schema cache keyed "db:key". It is read and written only inside lock(SyncSchema).
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, DataTable> Schemas =
			new System.Collections.Generic.Dictionary<string, DataTable>();

		/// <summary>
		/// Example output: "SQL statement: select ..." followed by "Values:
		/// :id=5;:name=&lt;null&gt;;". A DBNull value is not null, so it prints as DBNull's empty
		/// ToString rather than &lt;null&gt;.
		/// </summary>
		public static string GetQueryForLog(NpgsqlCommand cmd)
		{
			StringBuilder querySb = new StringBuilder("SQL statement: " + cmd.CommandText + Environment.NewLine);
			NpgsqlParameterCollection paramCol = cmd.Parameters;
			if (paramCol.Count == 0) return querySb.ToString();
			querySb.Append("Values: ");
			foreach (NpgsqlParameter param in paramCol)
			{
				querySb.Append(param.ParameterName + "=");
				if (param.Value != null) querySb.Append(param.Value.ToString() + ";");
				else querySb.Append("<null>;");
			}
			return querySb.ToString();
		}

		/// <summary>
		/// Throws MPDbException unless both tables have the same name (case-sensitive) and column
		/// count, and every database column exists by name in the input. Equal counts plus that
		/// check mean the column sets match.
		/// </summary>
		public static void CheckSchema(DataTable dbTableSchema, DataTable inputDirSchema)
		{
			if (dbTableSchema.Columns.Count != inputDirSchema.Columns.Count ||
				dbTableSchema.TableName != inputDirSchema.TableName)
			{
				string message = string.Format(CultureStrings.ErrTableMapping,
					inputDirSchema.TableName, dbTableSchema.TableName);
				Log.Write(message, Log.MessageType.Error, null);
				throw new MPDbException(message);
			}
			foreach (DataColumn dbCol in dbTableSchema.Columns)
			{
				if (inputDirSchema.Columns[dbCol.ColumnName] == null)
				{
					string message = string.Format(CultureStrings.InputColAbsent,
						inputDirSchema.TableName, dbCol.ColumnName);
					Log.Write(message, Log.MessageType.Error, null);
					throw new MPDbException(message);
				}
			}
		}

		/// <summary>
		/// Maps ADO.NET DbType to Npgsql types. Ansi and Unicode strings both become Varchar, and
		/// their fixed-length forms become Char. DateTime becomes Timestamp. Any other DbType, such
		/// as Guid, is logged and throws.
		/// </summary>
		public static NpgsqlDbType ConvertDbType(DbType dbType)
		{
			switch (dbType)
			{
				case DbType.AnsiString:
					return NpgsqlDbType.Varchar;
				case DbType.AnsiStringFixedLength:
					return NpgsqlDbType.Char;
				case DbType.Binary:
					return NpgsqlDbType.Bytea;
				case DbType.Boolean:
					return NpgsqlDbType.Boolean;
				case DbType.Date:
					return NpgsqlDbType.Date;
				case DbType.DateTime:
					return NpgsqlDbType.Timestamp;
				case DbType.Decimal:
					return NpgsqlDbType.Numeric;
				case DbType.Double:
					return NpgsqlDbType.Double;
				case DbType.Int16:
					return NpgsqlDbType.Smallint;
				case DbType.Int32:
					return NpgsqlDbType.Integer;
				case DbType.Int64:
					return NpgsqlDbType.Bigint;
				case DbType.Single:
					return NpgsqlDbType.Real;
				case DbType.String:
					return NpgsqlDbType.Varchar;
				case DbType.StringFixedLength:
					return NpgsqlDbType.Char;
				default:
					string message = string.Format(CultureStrings.DbTypeNotSupported, dbType.ToString());
					Log.Write(message, Log.MessageType.Error, null);
					throw new MPDbException(message);
			}
		}

		public static DataTable FillSchema(NpgsqlDataAdapter adapter, DataTable table, SchemaType schemaType, string db)
		{
			return FillSchema(adapter, table, schemaType, table.TableName, db);
		}

		/// <summary>
		/// Returns a copy of the cached schema for db and key, filling it from the adapter only on
		/// the first request. On a cache hit the adapter and the passed table are not used.
		/// </summary>
		public static DataTable FillSchema(NpgsqlDataAdapter adapter, DataTable table, SchemaType schemaType, string key, string db)
		{
			lock (SyncSchema)
			{
				var mainKey = db + ":" + key;
				if (Schemas.ContainsKey(mainKey))
				{
					table = Schemas[mainKey].Copy();
					return table;
				}

				adapter.FillSchema(table, schemaType);
				// The caller's own table object becomes the cached instance. Both return paths
				// give back a Copy, so the cached schema is never handed out directly.
				Schemas.Add(mainKey, table);

				table = Schemas[mainKey].Copy();
				return table;
			}
		}
	}
}
