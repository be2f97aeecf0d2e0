/*
 * Builds and runs Oracle SQL for the data provider. It composes select text for a named directory,
 * turns Oracle column-schema rows into BaseColTypeInfo records, and uses those records to create
 * typed OracleParameters whose names carry a leading colon. FillColumnsType is the shared step:
 * MarkRecordsAsRead and FillParameterCollection both call it, then apply the same size and
 * precision rules that CreateParameter uses. FillParameterCollection must run before
 * FillParamsValue, which finds each value by stripping that colon from the parameter name.
 * OracleExceptions are formatted by FormatError, logged and rethrown as MPDbException, and failed
 * lookups also log and throw MPDbException.
 */
using System;
using System.Collections;
using System.Text;
using System.Data;
using System.Data.OracleClient;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;
namespace QuaneRen.MP2003.DataProviders.OracleDataProvider {
	/// <summary>
	/// Helper routines for the Oracle data provider.
	/// </summary>
	sealed internal class OracleBaseHelper {
		/// <summary>
		/// Loaded once when the type initializes and keyed by upper-case directory name. Each value
		/// is a format string whose {0} receives the sale area ID in GetDirBuildQuery.
		/// </summary>
		static private readonly System.Collections.Hashtable SAreaQueries = DBConst.GetSAreaQueries();		

		/// <summary>
		/// Produces three lines: the exception's runtime type, its message and its source. Every
		/// catch block in this class uses it before wrapping the error in MPDbException.
		/// </summary>
		public static string FormatError(OracleException e) {
			string errString = "ExceptionType: " + e.GetType().ToString() + Environment.NewLine +
				"Message: " + e.Message + Environment.NewLine +
				"Source: " + e.Source;
			return errString;
		}

		public OracleBaseHelper() {
		}

		/// <summary>
		/// Same text as the overload above, with a fourth line holding the caller's extra
		/// information.
		/// </summary>
		public static string FormatError(OracleException e, string userInfo) {
			string errString = "ExceptionType: " + e.GetType().ToString() + Environment.NewLine +
				"Message: " + e.Message + Environment.NewLine +
				"Source: " + e.Source + Environment.NewLine +
				"Additional Info: " + userInfo;
			return errString;
		}

		/// <param name="sourceTable">
		/// Schema of input table.
		/// </param>
		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// In case of error, with detail infomation included in ExtraInfo
		/// property.
		/// </exception>
		public static void MarkRecordsAsRead(DataTable sourceTable, ConnectionParam cnParam, OracleCommand cmdDBSchema) {
			// An empty table returns before any command or schema query is made, so a table
			// without a primary key is not rejected in this case.
			if (sourceTable.Rows.Count == 0)
				return;

			OracleCommand insertCommand = null;
			try {
				// The command is bound to cnParam's connection and, when a transaction is open, to
				// that transaction, so every row update joins it.
				insertCommand = CreateNewCommand(cnParam);

				OracleParameterCollection sqlParamList = insertCommand.Parameters;

				DataColumn[] pkColList = sourceTable.PrimaryKey;
				// The where clause is built only from the key columns, so a table without a
				// primary key is logged and rejected.
				if (pkColList.Length == 0) {
					string msg = string.Format(CultureStrings.ErrMarkRead, sourceTable.TableName);
					Log.Write(msg, Log.MessageType.Error);
					throw new MPDbException(msg);
				}

				// The schema types are indexed by each key column's ordinal in sourceTable. This
				// requires the DataTable's column order to match the order in which cmdDBSchema
				// returns the columns.
				BaseColTypeInfo[] inputDirColTypes = FillColumnsType(sourceTable.TableName, cmdDBSchema);

				// Example: table GOODS with key columns ID and CODE yields "update GOODS set
				// UPDATENUM=1 where ID=:ID and CODE=:CODE".
				StringBuilder sqlText = new StringBuilder("update " + sourceTable.TableName + " set UPDATENUM=1 where ");
				bool isNeedDelim = false;
				for (int i = 0; i < pkColList.Length; i++) {
					if (isNeedDelim)
						sqlText.Append(" and ");
					isNeedDelim = true;
					sqlText.Append(pkColList[i].ColumnName);
					sqlText.Append("=:");
					sqlText.Append(pkColList[i].ColumnName);

					StringBuilder sqlParamSearch = new StringBuilder(":");
					sqlParamSearch.Append(pkColList[i].ColumnName);
					BaseColTypeInfo colType = inputDirColTypes[pkColList[i].Ordinal];
					// MaxLength is -1 for columns without a length limit, and it is clamped to 0
					// so the size argument of the constructor is never negative.
					int colSize = pkColList[i].MaxLength;
					if (colSize < 0)
						colSize = 0;
					// Parameters are added in key-column order, which the value loop below relies
					// on when it sets Parameters[i].
					OracleParameter par = new OracleParameter(sqlParamSearch.ToString(), colType.DataType, colSize);
					if (colType.hasPrecision) {
						par.Precision = colType.Precision;
						par.Scale = colType.Scale;
					}
					sqlParamList.Add(par);
				}

				insertCommand.CommandText = sqlText.ToString();
				// The statement is prepared once and then executed again for each row, with only
				// the parameter values changing.
				insertCommand.Prepare();

				foreach (DataRow srcRow in sourceTable.Rows) {
					for (int i = 0; i < pkColList.Length; i++) {
						insertCommand.Parameters[i].Value = srcRow[pkColList[i].Ordinal];
					}
					insertCommand.ExecuteNonQuery();
				}
			} catch (OracleException e) {
				// Only OracleException is wrapped here; the MPDbException thrown for a missing
				// primary key passes through unchanged.
				string errMsg = OracleBaseHelper.FormatError(e);
				Log.Write(e);
				throw new MPDbException(errMsg, e);
			}
		}

		public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID) {
			// A topCount of 0 means no row limit.
			return GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID, 0);
		}

		public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID, int topCount) {
			// All inputs are trimmed, and dirName is upper-cased so that it matches the keys of
			// SAreaQueries.
			dirName = dirName.ToUpper().Trim();
			condWhere = condWhere.Trim();
			condOrder = condOrder.Trim();
			saleAreaID = saleAreaID.Trim();
			bool needSaleArea = false;
			if ((saleAreaID.Length > 0) && (saleAreaID != "0"))
				needSaleArea = true;

			string res, tmpQuery = "";
			// The stored sale-area query is used only when saleAreaID is non-empty and not "0" and
			// a template exists for the directory. In that branch topCount is ignored, and
			// condWhere is joined with " and ", so the template text must end inside a where
			// clause.
			if (needSaleArea && (SAreaQueries.ContainsKey(dirName))) {
				tmpQuery = Convert.ToString(OracleBaseHelper.SAreaQueries[dirName]);
				tmpQuery = string.Format(tmpQuery, saleAreaID);
				if (condWhere.Trim().Length != 0)
					tmpQuery += string.Format(" and ({0}) ", condWhere);
			} else {
				// Example: dirName "goods", condWhere "PRICE>0", topCount 5 and no ordering give
				// "select * from GOODS where (PRICE>0) and ROWNUM<6".
				tmpQuery = "select * from " + dirName;
				if (condWhere.Length != 0)
					tmpQuery = tmpQuery + " where (" + condWhere + ")";

				if (topCount > 0) {
					// The limit is written as ROWNUM less than topCount+1; for instance 10 becomes
					// "ROWNUM<11", which returns at most 10 rows.
					topCount++;
					if (condOrder.Length != 0) {
						// When an ordering is given, the sort runs in a subquery so that ROWNUM
						// limits the rows after sorting. condOrder is then cleared so the order by
						// clause is not appended a second time below.
						tmpQuery = "select * from (" + tmpQuery + " order by " + condOrder + ") where ROWNUM<" + topCount.ToString();
						condOrder = "";
					} else if (condWhere.Length != 0)
						tmpQuery = tmpQuery + " and ROWNUM<" + topCount.ToString();
					else
						tmpQuery = tmpQuery + " where ROWNUM<" + topCount.ToString();
				}
			}

			// The order by clause is appended in both branches, including after a sale-area
			// template.
			if (condOrder.Length != 0)
				res = tmpQuery + " order by " + condOrder;
			else
				res = tmpQuery;

			return res;
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">No such column.</exception>
		public static BaseColTypeInfo GetColumn(BaseColTypeInfo[] cols, string colName) {
			// Names are compared without regard to case, and the first match wins. A miss throws
			// without being logged.
			foreach (BaseColTypeInfo col in cols) {
				if (string.Compare(col.fieldName, colName, true) == 0)
					return col;
			}
			throw new MPDbException(string.Format(CultureStrings.ColumnNotFound, colName));
		}

		/// <summary>
		/// Fills parameter collection with information from PrepQuery. 
		/// </summary>
		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Internal parameter not found in given directory.
		/// </exception>
		public static void FillParameterCollection(OracleParameterCollection sqlParamList, PrepQuery prepQuery, OracleCommand cmdDBSchema) {
			// Each directory's schema is fetched once, then every parameter of that directory
			// takes its type, size and precision from the matching column, compared without regard
			// to case. Directory parameters are added first and typed parameters after them, which
			// fixes the order of the collection.
			foreach (string dirName in prepQuery.Parameters.GetDirsList()) {
				BaseColTypeInfo[] colTypeInfoList;
				colTypeInfoList = OracleBaseHelper.FillColumnsType(dirName, cmdDBSchema);

				QueryParam[] itemParams;
				itemParams = prepQuery.Parameters.GetParamList(dirName);
				foreach (QueryParam param in itemParams) {
					BaseColTypeInfo colTypeInfo;
					// This is only a placeholder; it is replaced when a column matches, and
					// otherwise the method throws.
					colTypeInfo = new BaseColTypeInfo();
					bool findCol = false;
					foreach (BaseColTypeInfo col in colTypeInfoList) {
						if (string.Compare(col.fieldName, param.FieldName, true) == 0) {
							findCol = true;
							colTypeInfo = col;
							break;
						}
					}

					if (!findCol) {
						string errMsg = string.Format(CultureStrings.DirColumnNotFound, param.FieldName, dirName);
						MPDbException e = new MPDbException(errMsg);
						Log.Write(e);
						throw e;
					}
					sqlParamList.Add(CreateParameter(colTypeInfo, param.ParamName));
				}
			}

			foreach (QueryParam param in prepQuery.Parameters.GetTypedParamList()) {
				BaseColTypeInfo colTypeInfo;
				// The local is never initialized, so every field is assigned before use. Typed
				// parameters supply their own DbType, size and precision, and a Precision of 0
				// leaves precision and scale unset.
				colTypeInfo.DataType = ConvertDbType(param.DbType.Value);
				colTypeInfo.fieldName = null;
				colTypeInfo.hasPrecision = param.Precision != 0;
				colTypeInfo.MaxLength = param.Size;
				colTypeInfo.ordinal = -1;
				colTypeInfo.Precision = param.Precision;
				colTypeInfo.Scale = param.Scale;
				sqlParamList.Add(CreateParameter(colTypeInfo, param.ParamName));
			}
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Can't found value of query parameter.
		/// </exception>
		public static void FillParamsValue(OracleParameterCollection sqlParamList, PrepQuery prepQuery) {
			foreach (OracleParameter param in sqlParamList) {
				string curName;
				// CreateParameter prefixes names with ':', so the first character is dropped to
				// look up the value; for example ":PRICE" looks up "PRICE".
				curName = param.ParameterName.Substring(1, param.ParameterName.Length - 1);

				try {
					object value;
					value = prepQuery.Parameters.GetValue(curName);
					// A null value becomes DBNull.Value so that the provider sends SQL NULL.
					if (value == null)
						param.Value = DBNull.Value;
					else
						param.Value = value;
				} catch (ArgumentException e) {
					// An ArgumentException raised by the lookup is logged and wrapped in
					// MPDbException, keeping the original as the inner exception.
					string msg = string.Format(CultureStrings.ErrSQLParamSearch, curName, e.Message);
					Log.Write(msg, Log.MessageType.Error);
					throw new MPDbException(msg, e);
				}
			}
		}

		public static OracleParameter CreateParameter(BaseColTypeInfo colTypeInfo) {
			// The column's field name doubles as the parameter name.
			return CreateParameter(colTypeInfo, colTypeInfo.fieldName);
		}

		public static OracleParameter CreateParameter(BaseColTypeInfo colTypeInfo, string paramName) {

			OracleParameter p = null;
			// A MaxLength of zero or less, such as the -1 that FillColumnsType stores when
			// CHAR_LENGTH is null, uses the constructor without a size.
			if (colTypeInfo.MaxLength <= 0) {
				p = new OracleParameter(":" + paramName, colTypeInfo.DataType);
			} else {
				p = new OracleParameter(":" + paramName, colTypeInfo.DataType, colTypeInfo.MaxLength);
			}

			// Precision and scale are set only when the schema reported both values.
			if (colTypeInfo.hasPrecision) {
				p.Precision = colTypeInfo.Precision;
				p.Scale = colTypeInfo.Scale;
			}

			return p;
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Table not found.
		/// </exception>
		public static BaseColTypeInfo[] FillColumnsType(string tableName, OracleCommand cmdSchema) {
			try {
				// The value bound to the parameter is upper-cased whatever case the caller used.
				tableName = tableName.ToUpper();
				OracleParameterCollection oraParams = cmdSchema.Parameters;
				// cmdSchema must already contain a ":TABLE_NAME" parameter and return the columns
				// COLUMN_NAME, CHAR_LENGTH, data_type, DATA_PRECISION and DATA_SCALE. The same
				// command is reused, and only this value changes between calls.
				oraParams[":TABLE_NAME"].Value = tableName;
				DataTable schemaCols = new DataTable("SchemaCols");
				OracleDataAdapter da = new OracleDataAdapter(cmdSchema);

				da.Fill(schemaCols);

				// A query that returns no rows is treated as a missing table.
				if (schemaCols.Rows.Count == 0) {
					string msg = string.Format(CultureStrings.ErrSchemaDirNotFound, tableName);
					Log.Write(msg, Log.MessageType.Error);
					throw new MPDbException(msg);
				}

				BaseColTypeInfo[] res;
				res = new BaseColTypeInfo[schemaCols.Rows.Count];

				for (int i = 0; i < schemaCols.Rows.Count; i++) {
					DataRow row = schemaCols.Rows[i];
					// Each ordinal is the row's position in the schema result, so column order
					// follows the ordering of the schema query.
					res[i].ordinal = i;
					res[i].fieldName = Convert.ToString(row["COLUMN_NAME"]).Trim();
					
					object colLen = row["CHAR_LENGTH"];
					if (colLen is System.DBNull)
						res[i].MaxLength = -1;
					else
						res[i].MaxLength = Convert.ToInt32(colLen);

					OracleType t;
					t = OracleBaseHelper.GetSqlType(row["data_type"].ToString());

					res[i].DataType = t;
					object prec, scale;
					prec = row["DATA_PRECISION"];
					scale = row["DATA_SCALE"];
					// Both values must be present. For example, precision 10 with scale 2 gives
					// Precision 10, Scale 2 and hasPrecision true, while a null in either value
					// clears all three fields.
					if ((prec is System.DBNull) || (scale is System.DBNull)) {
						res[i].Precision = 0;
						res[i].Scale = 0;
						res[i].hasPrecision = false;
					} else {
						res[i].Precision = Convert.ToByte(prec);
						res[i].Scale = Convert.ToByte(scale);
						res[i].hasPrecision = true;
					}
				}
				return res;
			} catch (OracleException e) {
				string errMsg = OracleBaseHelper.FormatError(e);
				Log.Write(e);
				throw new MPDbException(errMsg, e);
			}
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Given OracleType has no corresponding simple type.
		/// </exception>
		public static Type GetTypeBySql(OracleType dbType) {
			// Maps a provider type to the CLR type that holds its values. Several Oracle types
			// share one CLR type, such as String for all character types and DateTime for dates
			// and timestamps. Any type not listed is logged and rejected.
			switch (dbType) {
				case OracleType.Byte:
					return typeof(System.Byte);

				case OracleType.Char:
					return typeof(System.String);

				case OracleType.Clob:
					return typeof(System.String);

				case OracleType.DateTime:
					return typeof(System.DateTime);

				case OracleType.LongVarChar:
					return typeof(System.String);

				case OracleType.NChar:
					return typeof(System.String);

				case OracleType.NClob:
					return typeof(System.String);

				case OracleType.NVarChar:
					return typeof(System.String);

				case OracleType.RowId:
					return typeof(System.String);

				case OracleType.VarChar:
					return typeof(System.String);

				case OracleType.Double:
					return typeof(System.Double);

				case OracleType.Float:
					return typeof(System.Single);

				case OracleType.Int16:
					return typeof(System.Int16);

				case OracleType.Int32:
					return typeof(System.Int32);

				case OracleType.IntervalDayToSecond:
					return typeof(System.TimeSpan);

				case OracleType.IntervalYearToMonth:
					return typeof(System.Int32);

				case OracleType.Blob:
					return typeof(System.Byte[]);

				case OracleType.LongRaw:
					return typeof(System.Byte[]);

				case OracleType.Raw:
					return typeof(System.Byte[]);

				case OracleType.Number:
					return typeof(decimal);

				case OracleType.SByte:
					return typeof(System.SByte);

				case OracleType.UInt16:
					return typeof(System.UInt16);

				case OracleType.UInt32:
					return typeof(System.UInt32);

				case OracleType.Timestamp:
				case OracleType.TimestampLocal:
				case OracleType.TimestampWithTZ:
					return typeof(System.DateTime);

				default:
					string msg = CultureStrings.UnknownFldType + dbType.ToString();
					Log.Write(msg, Log.MessageType.Error);
					throw new MPDbException(msg);
			}
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">No such sql type.</exception>
		public static OracleType GetSqlType(string typeName) {
			// The name is lower-cased and then matched exactly, so "VARCHAR2" matches. Only
			// timestamp accepts a parenthesized form such as "timestamp(6)"; any longer variant
			// falls through and throws.
			typeName = typeName.ToLower();
			if (typeName == "number")
				return OracleType.Number;
			if ((typeName == "varchar") || (typeName == "varchar2"))
				return OracleType.VarChar;
			if (typeName == "long")
				return OracleType.LongVarChar;
			if (typeName == "date")
				return OracleType.DateTime;
			if (typeName == "raw")
				return OracleType.Raw;
			if (typeName == "long raw")
				return OracleType.LongRaw;
			if (typeName == "blob")
				return OracleType.Blob;
			if (typeName == "interval day to second")
				return OracleType.IntervalDayToSecond;
			if (typeName == "interval year to month")
				return OracleType.IntervalYearToMonth;
			if (typeName == "nchar")
				return OracleType.NChar;
			if (typeName == "char")
				return OracleType.Char;
			if ((typeName == "nvarchar") || (typeName == "nvarchar2"))
				return OracleType.NVarChar;
			if (typeName == "rowid")
				return OracleType.RowId;
			if ((typeName == "timestamp") || (typeName.StartsWith("timestamp(") && typeName.EndsWith(")")))
				return OracleType.Timestamp;
			if (typeName == "clob")
				return OracleType.Clob;
			if (typeName == "nclob")
				return OracleType.NClob;

			string msg = CultureStrings.UnknownFldType + typeName;
			Log.Write(msg, Log.MessageType.Error);
			throw new MPDbException(msg);
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Database error.
		/// </exception>
		public static OracleCommand CreateNewCommand(ConnectionParam cnParam) {
			try {
				// A transaction is attached only when cnParam reports that one is open.
				OracleCommand tmpCmd = cnParam.dbConn.CreateCommand();
				if (cnParam.inTransaction)
					tmpCmd.Transaction = cnParam.dbTrans;
				return tmpCmd;
			} catch (OracleException e) {
				string errMsg = OracleBaseHelper.FormatError(e);
				Log.Write(e);
				throw new MPDbException(errMsg, e);
			}
		}

		public static string GetQueryForLog(OracleCommand cmd) {
			// Example output: "SQL statement: ..." followed by a line such as "Values:
			// :ID=5;:NAME=<null>;". A DBNull value prints as an empty string rather than "<null>".
			StringBuilder strBuilder = new StringBuilder("SQL statement: " + cmd.CommandText + Environment.NewLine);

			OracleParameterCollection cmdParams = cmd.Parameters;
			if (cmdParams.Count == 0)
				return strBuilder.ToString();

			strBuilder.Append("Values: ");
			foreach (OracleParameter curParam in cmdParams) {
				strBuilder.Append(curParam.ParameterName + "=");
				if (curParam.Value != null)
					strBuilder.Append(curParam.Value.ToString() + ";");
				else
					strBuilder.Append("<null>;");
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Compare actual table schema with passed one from input file. They should by the
		/// same. Otherwise we have a problem.
		/// </summary>
		/// <exception cref="MPDbException">Schema mismatch.</exception>
		public static void CheckSchema(DataTable dbTableSchema, DataTable inputDirSchema) {
			//Important: inputDirSchema could contains less column then dbTableSchema. This could be the 
			//result of the request "select * from..." in HtmlLoad. In this case html page lost some information.
			//If we insert such incomplete records any error will occur.
			if ((dbTableSchema.Columns.Count != inputDirSchema.Columns.Count) ||
				(dbTableSchema.TableName != inputDirSchema.TableName)) {

				// Both the column count and the table name must match, and the names are compared
				// with ordinal case-sensitive equality.
				string msg = string.Format(CultureStrings.ErrTableMapping, inputDirSchema.TableName, dbTableSchema.TableName);
				Log.Write(msg, Log.MessageType.Error);
				throw new MPDbException(msg);
			}
			// Searching for all columns of given table in secong table.
			foreach (DataColumn col in dbTableSchema.Columns) {
				// Because the counts are equal, finding every database column in the input means
				// both tables hold the same set of column names. Column order is not checked.
				if (inputDirSchema.Columns[col.ColumnName] == null) {
					string msg = string.Format(CultureStrings.InputColAbsent, inputDirSchema.TableName, col.ColumnName);
					Log.Write(msg, Log.MessageType.Error);
					throw new MPDbException(msg);
				}
			}
		}

		/// <exception cref="QuaneRen.MP2003.Globals.MPDbException">
		/// Unsupported DbType.
		/// </exception>
		public static OracleType ConvertDbType(DbType dbType) {
			// Boolean is mapped to Byte and Int64 to Number, and the Unicode DbTypes map to the
			// national character types. Any DbType not listed is logged and rejected.
			switch (dbType) {
				case DbType.AnsiString:
					return OracleType.VarChar;

				case DbType.AnsiStringFixedLength:
					return OracleType.Char;

				case DbType.Binary:
					return OracleType.Blob;

				case DbType.Boolean:
					return OracleType.Byte;

				case DbType.Byte:
					return OracleType.Byte;

				case DbType.Date:
					return OracleType.DateTime;

				case DbType.DateTime:
					return OracleType.DateTime;

				case DbType.Decimal:
					return OracleType.Number;

				case DbType.Double:
					return OracleType.Double;

				case DbType.Int16:
					return OracleType.Int16;

				case DbType.Int32:
					return OracleType.Int32;

				case DbType.Int64:
					return OracleType.Number;

				case DbType.SByte:
					return OracleType.SByte;

				case DbType.Single:
					return OracleType.Float;

				case DbType.String:
					return OracleType.NVarChar;

				case DbType.StringFixedLength:
					return OracleType.NChar;

				default:
					string errText;
					errText = string.Format(CultureStrings.DbTypeNotSupported, dbType.ToString());
					Log.Write(errText, Log.MessageType.Error);
					throw new MPDbException(errText);
			}
		}
	}
}
