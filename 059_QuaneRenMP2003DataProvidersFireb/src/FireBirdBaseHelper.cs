/*
 * Static helpers shared by FireBirdDB and its read and write streams. They create commands bound
 * to the connection and its open transaction, read column types from the system tables and turn
 * them into typed parameters, and build the select text for a directory. They also fill query
 * parameters and their values, mark rows as read, check a schema against a table, and format
 * exception text for the log. Database errors are logged and rethrown as MPDbException wrapping
 * the FbException. The sale area queries are loaded once by the static initializer.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;

using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	/// <summary>
	/// Commands, parameters, queries and error texts shared by FireBirdDB and its streams.
	/// </summary>
	internal sealed class FireBirdBaseHelper
	{
		private FireBirdBaseHelper()
		{
		}

		#region Error formatting

		/// <summary>
		/// Short form, without error code or extra text.
		/// </summary>
		public static string FormatError(FbException e)
		{
			return ("ExceptionType: " + e.GetType().ToString() + Environment.NewLine
				+ "Message: " + e.Message + Environment.NewLine
				+ "Source: " + e.Source + Environment.NewLine);
		}

		/// <summary>
		/// Adds the error code and userInfo, which callers usually fill with the text from
		/// GetQueryForLog.
		/// </summary>
		public static string FormatError(FbException e, string userInfo)
		{
			return ("ExceptionType: " + e.GetType().ToString() + Environment.NewLine
				+ "Message: " + e.Message + Environment.NewLine
				+ "Source: " + e.Source + Environment.NewLine
				+ "Error code: " + e.ErrorCode.ToString() + Environment.NewLine
				+ "Additional Info: " + userInfo);
		}

		#endregion

		#region FillRecords support

		/// <summary>
		/// Looked up by the upper-cased, trimmed directory name. Each value is a format string
		/// whose {0} receives the sale area id.
		/// </summary>
		private static readonly Hashtable SAreaQueries = DBConst.GetSAreaQueries();

		/// <summary>
		/// Sets UPDATENUM=1 in the rows of the table, found by its primary key.
		/// </summary>
		public static void MarkRecordsAsRead(DataTable sourceTable, ConnectionParam cnParam)
		{
			// An empty table returns before the key check, so it never raises the missing-key
			// error.
			if (sourceTable.Rows.Count == 0)
			{
				return;
			}

			FbCommand command = null;
			try
			{
				command = FireBirdBaseHelper.CreateNewCommand(cnParam);
				DataColumn[] pks = sourceTable.PrimaryKey;
				if (pks.Length == 0)
				{
					string err = string.Format(CultureStrings.ErrMarkRead, sourceTable.TableName);
					Log.Write(err, Log.MessageType.Error);
					throw new MPDbException(err);
				}

				// Key types are found by name through GetColumn, because the ordinal of a key
				// column in sourceTable need not match the table's field order.
				BaseColTypeInfo[] cols = FireBirdBaseHelper.FillColumnsType(sourceTable.TableName, cnParam);

				// Example: key (ID, CODE) on T gives "update T set UPDATENUM=1 where ID=@ID and
				// CODE=@CODE".
				StringBuilder query = new StringBuilder("update " + sourceTable.TableName
					+ " set UPDATENUM=1 where ");
				for (int i = 0; i < pks.Length; i++)
				{
					if (i > 0)
					{
						query.Append(" and ");
					}
					query.Append(pks[i].ColumnName);
					query.Append("=@");
					query.Append(pks[i].ColumnName);
					command.Parameters.Add(FireBirdBaseHelper.CreateParameter(GetColumn(cols, pks[i].ColumnName)));
				}
				command.CommandText = query.ToString();
				command.Prepare();

				// One prepared update per row, with key values read by ordinal; it runs in the
				// connection's transaction when one is open.
				foreach (DataRow row in sourceTable.Rows)
				{
					for (int i = 0; i < pks.Length; i++)
					{
						command.Parameters[i].Value = row[pks[i].Ordinal];
					}
					command.ExecuteNonQuery();
				}
			}
			catch (FbException ex)
			{
				string s = FormatError(ex);
				Log.Write(ex);
				throw new MPDbException(s, ex);
			}
			finally
			{
				// The command is detached from the connection whether the updates succeeded or
				// not.
				if (command != null)
				{
					command.Connection = null;
				}
			}
		}

		#endregion

		#region BuildQuery support

		public static string GetDirBuildQuery(string dirName, string condWhere,
			string condOrder, string saleAreaID)
		{
			// A topCount of 0 means no first-N limit.
			return GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID, 0);
		}

		/// <summary>
		/// Select of a directory: the sale area's query when the area is given and the directory
		/// has one, otherwise all its rows (the first topCount when topCount > 0).
		/// </summary>
		public static string GetDirBuildQuery(string dirName, string condWhere,
			string condOrder, string saleAreaID, int topCount)
		{
			// All four inputs are trimmed, so callers must pass empty strings rather than null for
			// absent parts.
			dirName = dirName.ToUpper().Trim();
			condWhere = condWhere.Trim();
			condOrder = condOrder.Trim();
			saleAreaID = saleAreaID.Trim();

			string query;
			// An id of "0" counts as no sale area.
			if (saleAreaID.Length > 0 && saleAreaID != "0" && SAreaQueries.ContainsKey(dirName))
			{
				// In this branch topCount is not applied. condWhere is appended with "and", so the
				// stored query must already hold its own where clause.
				query = string.Format(Convert.ToString(SAreaQueries[dirName]), saleAreaID);
				if (condWhere.Length != 0)
				{
					query += string.Format(" and ({0}) ", condWhere);
				}
			}
			else
			{
				if (topCount > 0)
				{
					// Example: " goods ", "PRICE>0", "NAME", "", 10 gives "select first 10 * from
					// GOODS where (PRICE>0) order by NAME".
					query = string.Format("select first {0} * from {1}", topCount, dirName);
				}
				else
				{
					query = "select * from " + dirName;
				}
				if (condWhere.Length != 0)
				{
					query = query + " where (" + condWhere + ")";
				}
			}

			// The order clause is added in both branches.
			if (condOrder.Length != 0)
			{
				query = query + " order by " + condOrder;
			}
			return query;
		}

		#endregion

		#region Parameters support

		/// <summary>
		/// First column whose name matches, ignoring case; with no match it throws MPDbException.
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
		/// Adds a parameter for every parameter of the query: typed after the directory column it
		/// names, or after its own DbType.
		/// </summary>
		public static void FillParameterCollection(FbParameterCollection sqlParamList,
			PrepQuery prepQuery, ConnectionParam dbConnParam)
		{
			// Parameters named after directory columns are added directory by directory, then the
			// explicitly typed ones. Values come later from FillParamsValue by name.
			foreach (string dirName in prepQuery.Parameters.GetDirsList())
			{
				BaseColTypeInfo[] cols = FireBirdBaseHelper.FillColumnsType(dirName, dbConnParam);
				foreach (QueryParam qp in prepQuery.Parameters.GetParamList(dirName))
				{
					BaseColTypeInfo found;
					try
					{
						found = GetColumn(cols, qp.FieldName);
					}
					catch (MPDbException)
					{
						// The lookup error is replaced by one that also names the directory.
						MPDbException erx = new MPDbException(string.Format(CultureStrings.DirColumnNotFound,
							qp.FieldName, dirName));
						Log.Write(erx);
						throw erx;
					}
					sqlParamList.Add(FireBirdBaseHelper.CreateParameter(found, qp.ParamName));
				}
			}

			foreach (QueryParam qp in prepQuery.Parameters.GetTypedParamList())
			{
				BaseColTypeInfo found = new BaseColTypeInfo();
				found.DataType = FireBirdBaseHelper.ConvertDbType(qp.DbType.Value);
				// Ordinal -1 marks a type not taken from a table column. Precision and scale are
				// applied only when a precision was given.
				found.ordinal = -1;
				found.hasPrecision = qp.Precision != 0;
				found.Precision = qp.Precision;
				found.Scale = qp.Scale;
				found.MaxLength = qp.Size;
				sqlParamList.Add(FireBirdBaseHelper.CreateParameter(found, qp.ParamName));
			}
		}

		public static void FillParamsValue(FbParameterCollection sqlParamList, PrepQuery prepQuery)
		{
			foreach (FbParameter p in sqlParamList)
			{
				// the names of the query's parameters lack the leading '@'
				string name = p.ParameterName.Substring(1);
				try
				{
					object o = prepQuery.Parameters.GetValue(name);
					// A missing value (null) is bound as DBNull; a failed lookup by name is
					// rethrown as MPDbException.
					p.Value = (o == null) ? DBNull.Value : o;
				}
				catch (ArgumentException argEx)
				{
					string s = string.Format(CultureStrings.ErrSQLParamSearch, name, argEx.Message);
					Log.Write(s, Log.MessageType.Error);
					throw new MPDbException(s, argEx);
				}
			}
		}

		public static FbParameter CreateParameter(BaseColTypeInfo colTypeInfo)
		{
			return CreateParameter(colTypeInfo, colTypeInfo.fieldName);
		}

		public static FbParameter CreateParameter(BaseColTypeInfo colTypeInfo, string paramName)
		{
			FbParameter tmp;
			// A MaxLength of 0 or less gives a parameter without a size; FillColumnsType uses -1
			// for columns without a character length.
			if (colTypeInfo.MaxLength <= 0)
			{
				tmp = new FbParameter("@" + paramName, colTypeInfo.DataType);
			}
			else
			{
				tmp = new FbParameter("@" + paramName, colTypeInfo.DataType, colTypeInfo.MaxLength);
			}
			// Precision and scale are set only for types flagged hasPrecision, which
			// FillColumnsType sets only for Decimal.
			if (colTypeInfo.hasPrecision)
			{
				tmp.Precision = colTypeInfo.Precision;
				tmp.Scale = colTypeInfo.Scale;
			}
			return tmp;
		}

		#endregion

		#region Schema-related operations

		/// <summary>
		/// Types of the columns of a table, in the order of its fields, from the system tables.
		/// </summary>
		public static BaseColTypeInfo[] FillColumnsType(string tableName, ConnectionParam cnParam)
		{
			FbCommand selectCmd = null;
			try
			{
				selectCmd = FireBirdBaseHelper.CreateNewCommand(cnParam);
				selectCmd.CommandText =
					"select rf.RDB$FIELD_NAME, f.RDB$FIELD_TYPE, f.RDB$FIELD_SUB_TYPE, f.RDB$FIELD_PRECISION, "
					+ "f.RDB$FIELD_SCALE, f.RDB$CHARACTER_LENGTH from RDB$RELATION_FIELDS rf "
					+ "join RDB$FIELDS f on f.RDB$FIELD_NAME = rf.RDB$FIELD_SOURCE "
					+ "where rf.RDB$RELATION_NAME = @TABLENAME order by rf.RDB$FIELD_POSITION";
				// The table name is trimmed and upper-cased before it is bound.
				selectCmd.Parameters.AddWithValue("@TABLENAME", tableName.Trim().ToUpper());

				DataTable dbSource = new DataTable("SchemaCols");
				new FbDataAdapter(selectCmd).Fill(dbSource);
				// No rows means no such table, reported as an error rather than as an empty column
				// list.
				if (dbSource.Rows.Count == 0)
				{
					string l = string.Format(CultureStrings.ErrSchemaDirNotFound, tableName);
					Log.Write(l, Log.MessageType.Error);
					throw new MPDbException(l);
				}

				BaseColTypeInfo[] cti = new BaseColTypeInfo[dbSource.Rows.Count];
				for (int i = 0; i < dbSource.Rows.Count; i++)
				{
					DataRow r = dbSource.Rows[i];
					int fieldType = Convert.ToInt32(r[1]);
					int subType = (r[2] is DBNull) ? 0 : Convert.ToInt32(r[2]);
					int precision = (r[3] is DBNull) ? 0 : Convert.ToInt32(r[3]);
					// The stored scale is negated for GetSqlType and the Scale field, so a stored
					// -2 becomes 2.
					int scale = (r[4] is DBNull) ? 0 : -Convert.ToInt32(r[4]);

					cti[i].ordinal = i;
					// Trimmed so that GetColumn matches these names against DataTable column
					// names.
					cti[i].fieldName = Convert.ToString(r[0]).Trim();
					cti[i].MaxLength = (r[5] is DBNull) ? -1 : Convert.ToInt32(r[5]);
					cti[i].DataType = FireBirdBaseHelper.GetSqlType(fieldType, subType, scale);
					// exact numerics with a scale are NUMERIC/DECIMAL
					cti[i].hasPrecision = cti[i].DataType == FbDbType.Decimal;
					cti[i].Precision = (byte)precision;
					cti[i].Scale = (byte)scale;
				}
				return cti;
			}
			catch (FbException ex)
			{
				string s = FireBirdBaseHelper.FormatError(ex);
				Log.Write(ex);
				throw new MPDbException(s, ex);
			}
			finally
			{
				// Detached from the connection on every path, including errors.
				if (selectCmd != null)
				{
					selectCmd.Connection = null;
				}
			}
		}

		/// <summary>
		/// Parameter type of a column from RDB$FIELDS.RDB$FIELD_TYPE (and its subtype and scale).
		/// </summary>
		public static FbDbType GetSqlType(int fieldType, int subType, int scale)
		{
			switch (fieldType)
			{
				case 7:
				case 8:
				case 16:
					// Example: fieldType 8 with a stored scale of -2 (2 here) gives Decimal; the
					// same type with scale 0 and subtype 0 gives Integer.
					if (scale > 0 || subType == 1 || subType == 2)
					{
						return FbDbType.Decimal;
					}
					return (fieldType == 7) ? FbDbType.SmallInt : (fieldType == 8) ? FbDbType.Integer : FbDbType.BigInt;
				case 10:
					return FbDbType.Float;
				case 27:
					return FbDbType.Double;
				case 12:
					return FbDbType.Date;
				case 13:
					return FbDbType.Time;
				case 35:
					return FbDbType.TimeStamp;
				case 14:
					return FbDbType.Char;
				case 37:
					return FbDbType.VarChar;
				case 23:
					return FbDbType.Boolean;
				case 261:
					return (subType == 1) ? FbDbType.Text : FbDbType.Binary;
				default:
					// Any other field type is logged and raised as MPDbException.
					string s = CultureStrings.UnknownFldType + fieldType.ToString();
					Log.Write(s, Log.MessageType.Error);
					throw new MPDbException(s);
			}
		}

		public static FbDbType ConvertDbType(DbType dbType)
		{
			switch (dbType)
			{
				// Several DbType values share one parameter type, e.g. Byte, SByte and Int16 all
				// become SmallInt. Types not listed raise MPDbException.
				case DbType.AnsiString:
				case DbType.String:
					return FbDbType.VarChar;
				case DbType.AnsiStringFixedLength:
				case DbType.StringFixedLength:
					return FbDbType.Char;
				case DbType.Binary:
					return FbDbType.Binary;
				case DbType.Boolean:
					return FbDbType.Boolean;
				case DbType.Byte:
				case DbType.SByte:
				case DbType.Int16:
					return FbDbType.SmallInt;
				case DbType.Int32:
					return FbDbType.Integer;
				case DbType.Int64:
					return FbDbType.BigInt;
				case DbType.Date:
					return FbDbType.Date;
				case DbType.Time:
					return FbDbType.Time;
				case DbType.DateTime:
					return FbDbType.TimeStamp;
				case DbType.Decimal:
				case DbType.Currency:
					return FbDbType.Decimal;
				case DbType.Single:
					return FbDbType.Float;
				case DbType.Double:
					return FbDbType.Double;
				case DbType.Guid:
					return FbDbType.Guid;
				default:
					string err = string.Format(CultureStrings.DbTypeNotSupported, dbType.ToString());
					Log.Write(err, Log.MessageType.Error);
					throw new MPDbException(err);
			}
		}

		#endregion

		#region Command wrappers

		/// <summary>
		/// A command on the connection, in its transaction when one is open.
		/// </summary>
		public static FbCommand CreateNewCommand(ConnectionParam cnParam)
		{
			// cnParam.dbConn must be set; the streams' Close clears it. The inTransaction flag,
			// not a null test of dbTrans, decides whether the transaction is attached.
			FbCommand cmd = cnParam.dbConn.CreateCommand();
			if (cnParam.inTransaction)
			{
				cmd.Transaction = cnParam.dbTrans;
			}
			return cmd;
		}

		public static string GetQueryForLog(FbCommand cmd)
		{
			// Null gives an empty string, so callers can log whatever command was current,
			// including none.
			if (cmd == null)
			{
				return "";
			}
			StringBuilder s = new StringBuilder("SQL statement: " + cmd.CommandText + Environment.NewLine);
			if (cmd.Parameters.Count == 0)
			{
				return s.ToString();
			}
			s.Append("Values: ");
			// Each parameter is listed as name=value;. A null Value prints <null>, while DBNull
			// prints as an empty value.
			foreach (FbParameter par in cmd.Parameters)
			{
				s.Append(par.ParameterName + "=");
				s.Append(par.Value != null ? par.Value.ToString() + ";" : "<null>;");
			}
			return s.ToString();
		}

		#endregion

		#region Data Table schema checking support

		/// <summary>
		/// Throws unless the given table has the database table's name and columns.
		/// </summary>
		public static void CheckSchema(DataTable dbTableSchema, DataTable inputDirSchema)
		{
			// With equal counts and every database column found by name in the input, both tables
			// hold the same columns, though their order may differ.
			if (dbTableSchema.Columns.Count != inputDirSchema.Columns.Count
				|| string.Compare(dbTableSchema.TableName, inputDirSchema.TableName, true) != 0)
			{
				string err = string.Format(CultureStrings.ErrTableMapping,
					inputDirSchema.TableName, dbTableSchema.TableName);
				Log.Write(err, Log.MessageType.Error);
				throw new MPDbException(err);
			}
			foreach (DataColumn dbColumn in dbTableSchema.Columns)
			{
				if (inputDirSchema.Columns[dbColumn.ColumnName] == null)
				{
					string err = string.Format(CultureStrings.InputColAbsent,
						inputDirSchema.TableName, dbColumn.ColumnName);
					Log.Write(err, Log.MessageType.Error);
					throw new MPDbException(err);
				}
			}
		}

		#endregion
	}
}
