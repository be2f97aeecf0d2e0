/*
 * Builds SQL text, OLE DB parameters and column type descriptions for the OleDb provider, and
 * turns provider errors into MPDbException with log entries. FillParameterCollection calls
 * FillColumnsType, which reads each table's schema through a command from CreateNewCommand and
 * stores the columns in the caller's columnTypesCache. It then builds each parameter with
 * CreateParameter and ConvertDbType. FillParamsValue must run afterwards on the same collection,
 * because it pairs parameters with values by position. The only state the class holds is the
 * read-only template table SAreaQueries; everything else is passed in by the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
namespace QuaneRen.MP2003.DataProviders.OleDb
{
	internal sealed class OleDbBaseHelper
	{
        /// <summary>
        /// Gives the exception type, message and source on separate lines, and does not include
        /// ErrorCode.
        /// </summary>
        public static string FormatError(OleDbException e)
        {
            return "ExceptionType: " + e.GetType().ToString() + Environment.NewLine +
                "Message: " + e.Message + Environment.NewLine +
                "Source: " + e.Source + Environment.NewLine;
        }
        /// <summary>
        /// Same text as the shorter overload, plus the HRESULT from ErrorCode and a caller-supplied
        /// line; userInfo is not followed by a newline.
        /// </summary>
        public static string FormatError(OleDbException e, string userInfo)
        {
            return "ExceptionType: " + e.GetType().ToString() + Environment.NewLine +
                "Message: " + e.Message + Environment.NewLine +
                "Source: " + e.Source + Environment.NewLine +
                "HRESULT: " + e.ErrorCode.ToString() + Environment.NewLine +
                "Additional Info: " + userInfo;
        }

		/// <summary>
		/// Always throws NotSupportedException, whatever the arguments.
		/// </summary>
		public static void MarkRecordsAsRead( DataTable sourceTable, ConnectionParam cnParam )
		{
			throw new NotSupportedException();
		}
        /// <summary>
        /// Passes topCount 0, so the query gets no TOP clause.
        /// </summary>
        public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID)
        {
            return OleDbBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID,0);
        }
        /// <summary>
        /// Maps an upper-case directory name to a query template whose {0} is filled with the sale
        /// area id; it is loaded once, when the type is initialised.
        /// </summary>
        static readonly Hashtable SAreaQueries = DBConst.GetSAreaQueries();
        /// <summary>
        /// Example: (" goods ", "price &gt; 0", "name", "0", 5) gives "select TOP 5 * from GOODS
        /// where (price &gt; 0) order by name". All four strings must be non-null, because each one
        /// is trimmed.
        /// </summary>
        public static string GetDirBuildQuery(string dirName, string condWhere, string condOrder, string saleAreaID, int topCount)
        {
            // Upper-casing the name makes it match the template keys, and the name goes into the
            // SQL in that upper-case form.
            dirName = dirName.ToUpper().Trim();
            condWhere = condWhere.Trim();
            condOrder = condOrder.Trim();
            saleAreaID = saleAreaID.Trim();
            bool existsSaleArea = false;
            // An empty id and "0" both mean "no sale area", so the plain select is used.
            if (saleAreaID.Length > 0 && saleAreaID != "0")
            {
                existsSaleArea = true;
            }
            string query = "";
            // With id "12" and a template for the directory, {0} becomes 12 and the filter is
            // appended as " and (...)" instead of " where (...)". topCount is ignored in this
            // branch.
            if (existsSaleArea && SAreaQueries.ContainsKey(dirName))
            {
                query = Convert.ToString(SAreaQueries[dirName]);
                query = string.Format(query, saleAreaID);
                if (condWhere.Trim().Length != 0)
                {
                    query += string.Format(" and ({0}) ", condWhere);
                }
            }
            else
            {
                // A zero or negative topCount returns every row.
                if (topCount > 0)
                {
                    query = string.Format("select TOP {0} * from {1}", topCount, dirName);
                }
                else
                {
                    query = "select * from " + dirName;
                }
                if (condWhere.Length != 0)
                {
                    query += " where (" + condWhere + ")";
                }
            }
            // The ordering is added in both branches, so it always comes last in the text.
            if (condOrder.Length != 0)
            {
                query += " order by " + condOrder;
            }
            return query;
        }
		/// <summary>
		/// Matches names case-insensitively, returns the first hit, and throws MPDbException if no
		/// column has the name.
		/// </summary>
		public static BaseColTypeInfo GetColumn( BaseColTypeInfo[] cols, string colName )
		{
			foreach( BaseColTypeInfo b in cols )
			{
                if (0 == string.Compare(b.fieldName, colName, true))
				{
					return b;
				}
			}

            throw new MPDbException(string.Format(CultureStrings.ColumnNotFound, colName));
		}

		/// <summary>
		/// Adds the directory-bound parameters first, directory by directory, then the typed
		/// parameters. FillParamsValue relies on this order to pair the i-th parameter with the
		/// i-th value.
		/// </summary>
		public static void FillParameterCollection(
			OleDbParameterCollection sqlParamList, 
			PrepQuery prepQuery, 
			ConnectionParam dbConnParam, 
			Dictionary<ColumnKey, BaseColTypeInfo> columnTypesCache )
		{
            // Each directory's column types come from FillColumnsType, which takes cached entries
            // from columnTypesCache and adds the new ones it reads.
            foreach (string dirName in prepQuery.Parameters.GetDirsList())
            {
                BaseColTypeInfo[] dirColInfo = OleDbBaseHelper.FillColumnsType(
                    dirName, dbConnParam, columnTypesCache);
                foreach (QueryParam qp in prepQuery.Parameters.GetParamList(dirName))
                {
                    // Holds the matched column's type, size and precision so the parameter can
                    // copy them; matching ignores case and stops at the first hit.
                    BaseColTypeInfo dirItem = new BaseColTypeInfo();
                    bool dirColumnFound = false;
                    foreach (BaseColTypeInfo ci in dirColInfo)
                    {
                        if (0 == string.Compare(ci.fieldName, qp.FieldName, true))
                        {
                            dirColumnFound = true;
                            dirItem = ci;
                            break;
                        }
                    }
                    // A field name that is not a column of its directory is logged and then
                    // thrown, so no parameter is added for it.
                    if (!dirColumnFound)
                    {
                        MPDbException ex = new MPDbException(string.Format(
                            CultureStrings.DirColumnNotFound, 
                            qp.FieldName, dirName));
                        QuaneRen.Globals.Log.Write(ex);
                        throw ex;
                    }
                    sqlParamList.Add(OleDbBaseHelper
                        .CreateParameter(dirItem, qp.ParamName));
                }
            }
            // Typed parameters describe their own type, so they need no schema lookup; ordinal -1
            // and a null fieldName mark them as not tied to any column.
            foreach (QueryParam qp in prepQuery.Parameters.GetTypedParamList())
            {
                BaseColTypeInfo ci = new BaseColTypeInfo();
                // Throws MPDbException for a DbType that ConvertDbType does not map. hasPrecision
                // becomes true only when Precision is non-zero.
                ci.DataType = ConvertDbType(qp.DbType.Value);
                ci.fieldName = null;
                ci.hasPrecision = (qp.Precision != 0);
                ci.MaxLength = qp.Size;
                ci.ordinal = -1;
                ci.Precision = qp.Precision;
                ci.Scale = qp.Scale;
                sqlParamList.Add(OleDbBaseHelper.CreateParameter(ci, qp.ParamName));
            }
		}

		/// <summary>
		/// Sets a value on every parameter already in the collection, taking
		/// prepQuery.Parameters[i] for the i-th one. A null value is sent as DBNull.Value.
		/// </summary>
		public static void FillParamsValue(
			OleDbParameterCollection sqlParamList, 
			PrepQuery prepQuery )
		{
			for( int i = 0; i < sqlParamList.Count; i++ )
			{
				OleDbParameter sqlParam = sqlParamList[i];
				try
				{
                    object objParamValue = prepQuery.Parameters[i].ParamValue;
                    if (objParamValue == null)
                    {
                        sqlParam.Value = DBNull.Value;
                    }
                    else
                    {
                        sqlParam.Value = objParamValue;
                    }
				}
				catch( ArgumentException ex )
				{
                    string message = string.Format(CultureStrings.ErrSQLParamSearch, i.ToString(), ex.Message);
					Log.Write( message, Log.MessageType.Error );
					throw new MPDbException( message, ex );
				}
			}
		}

		/// <summary>
		/// Uses the column's own field name as paramName.
		/// </summary>
		public static OleDbParameter CreateParameter( BaseColTypeInfo colTypeInfo )
		{
      return OleDbBaseHelper.CreateParameter(colTypeInfo, colTypeInfo.fieldName);
		}

      /// <summary>
      /// Every parameter is named "?", because OLE DB binds parameters by position, so the
      /// collection order is what counts.
      /// </summary>
      public static OleDbParameter CreateParameter(BaseColTypeInfo colTypeInfo, string paramName)
      {
        OleDbParameter sqlParam = null;
        // A length of zero or less, such as the -1 that FillColumnsType sets for non-text types,
        // creates the parameter without a size.
        if (colTypeInfo.MaxLength <= 0)
        {
          sqlParam = new OleDbParameter("?", colTypeInfo.DataType);
        }
        else
        {
          sqlParam = new OleDbParameter("?", colTypeInfo.DataType, colTypeInfo.MaxLength);
        }
        // Precision and Scale are set only for fixed-point columns; otherwise the provider
        // defaults are kept.
        if (colTypeInfo.hasPrecision)
        {
          sqlParam.Precision = colTypeInfo.Precision;
          sqlParam.Scale = colTypeInfo.Scale;
        }

        return sqlParam;
      }

		/// <summary>
		/// Along with IsStringType, this decides whether FillColumnsType keeps ColumnSize as the
		/// column's length; the long text types fall in this set.
		/// </summary>
		public static bool IsBinaryType( OleDbType oleDbType )
		{
			if( 
				   oleDbType == OleDbType.Binary
				|| oleDbType == OleDbType.LongVarChar
				|| oleDbType == OleDbType.LongVarWChar
				|| oleDbType == OleDbType.VarBinary
				|| oleDbType == OleDbType.LongVarBinary )
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// The fixed-length and variable-length text types, both ANSI and Unicode, plus BSTR.
		/// </summary>
		public static bool IsStringType( OleDbType oleDbType )
		{
			if( 
				  oleDbType == OleDbType.BSTR
				|| oleDbType == OleDbType.Char
				|| oleDbType == OleDbType.VarChar
				|| oleDbType == OleDbType.VarWChar
				|| oleDbType == OleDbType.WChar )
			{
				return true;
			}

			return false;
		}

      /// <summary>
      /// Reads the schema of "select * from tableName" and returns one entry per column, in schema
      /// order. A column already in columnTypesCache under (tableName, trimmed name) reuses the
      /// cached entry; any other column is described from its schema row and then added to the
      /// cache.
      /// </summary>
      public static BaseColTypeInfo[] FillColumnsType(string tableName, 
          ConnectionParam cnParam, 
          Dictionary<ColumnKey,BaseColTypeInfo> columnTypesCache)
      {
        try
        {
          OleDbCommand cmd = OleDbBaseHelper.CreateNewCommand( cnParam );
          // tableName goes into the SQL as given.
          cmd.CommandText = string.Format( "select * from {0}", tableName );
          OleDbDataReader dr = cmd.ExecuteReader();
          DataTable tblSchema = dr.GetSchemaTable();

          // The reader is closed as soon as the schema has been read, so the connection is free
          // for the next command.
          dr.Close();

          // A result with no columns is logged and raised as MPDbException.
          if (tblSchema.Rows.Count == 0)
          {
            string errMsg = string.Format(CultureStrings.ErrSchemaDirNotFound, tableName);
            Log.Write( errMsg, Log.MessageType.Error );
            throw new MPDbException( errMsg );
          }

          BaseColTypeInfo[] retVal = new BaseColTypeInfo[ tblSchema.Rows.Count ];
          for (int i = 0; i < tblSchema.Rows.Count; i++)
          {
            DataRow schRow = tblSchema.Rows[i];

            // check in cache
            ColumnKey colKey = new ColumnKey( tableName, Convert.ToString( schRow[ "ColumnName" ] ).Trim() );
            // The cache key uses the table name exactly as passed in, so the same table spelled
            // differently gets separate entries.
            if( columnTypesCache.ContainsKey( colKey ) )
            {
              retVal[i] = columnTypesCache[ colKey ];
              continue;
            }

            // The ordinal is the column's position in the schema table.
            retVal[i].ordinal = i;
            retVal[i].fieldName = colKey.ColumnName;
            OleDbType ole = (OleDbType)Convert.ToInt32( schRow[ "ProviderType" ] );
            retVal[ i ].DataType = ole;
            // Only text and binary types keep ColumnSize; every other type gets -1, so
            // CreateParameter leaves the size off.
            if( OleDbBaseHelper.IsStringType( ole ) || OleDbBaseHelper.IsBinaryType( ole ) )
            {
              retVal[ i ].MaxLength = Convert.ToInt32( schRow[ "ColumnSize" ] );
            }
            else
            {
              retVal[ i ].MaxLength = -1;
            }
            // Precision and scale are read only when the column's .NET type is decimal, which the
            // code checks by comparing type names without regard to case. For any other type they
            // are zeroed.
            object precObj = schRow[ "NumericPrecision" ];
            object scaleObj = schRow[ "NumericScale" ];
            // Обрабатываем только фиксированную точность
            if (0 == string.Compare(typeof(decimal).ToString(), schRow["DataType"].ToString(), true))
            {
              retVal[ i ].Precision = Convert.ToByte( precObj );
              retVal[ i ].Scale = Convert.ToByte( scaleObj );
              retVal[ i ].hasPrecision = true;
            }
            else
            {
              retVal[ i ].Precision = 0;
              retVal[ i ].Scale = 0;
              retVal[ i ].hasPrecision = false;
            }

            // add new column
            columnTypesCache.Add( colKey, retVal[ i ] );
          }

          // An OleDbException from running the query is logged, then rethrown as MPDbException
          // carrying the formatted text.
          return retVal;
        }
        catch (OleDbException oleEx)
        {
          string errMsg = OleDbBaseHelper.FormatError(oleEx);

          Log.Write( oleEx );
          throw new MPDbException( errMsg, oleEx );
        }
      }

		/// <summary>
		/// Maps a provider type to its .NET type. Date and time types all give DateTime, and both
		/// Decimal and Currency give decimal.
		/// </summary>
		public static Type GetTypeBySql( OleDbType dbType )
		{
			switch ( dbType )
			{
				case OleDbType.Char:
				case OleDbType.WChar:
				case OleDbType.VarChar:
        case OleDbType.VarWChar: return typeof( string );
				case OleDbType.BigInt: return typeof( long );
				case OleDbType.Integer: return typeof( int );
				case OleDbType.SmallInt: return typeof( short );
				case OleDbType.TinyInt: return typeof( byte );
				case OleDbType.Date: 
				case OleDbType.DBDate: 
				case OleDbType.DBTime: 
				case OleDbType.DBTimeStamp: return typeof( DateTime );
				case OleDbType.Decimal: return typeof( decimal );
				case OleDbType.Currency: return typeof( decimal );
				case OleDbType.Single: return typeof( float );
				case OleDbType.Double: return typeof( double );
				case OleDbType.Guid: return typeof( Guid );
				case OleDbType.Binary: 
				case OleDbType.VarBinary: return typeof( byte[] );
				case OleDbType.Variant: return typeof( object );
        // Types not listed, such as Boolean or the long text and binary types, are logged and
        // raised as MPDbException.
        default:
          {
            string errText = CultureStrings.UnknownFldType + dbType.ToString();
            Log.Write(errText, Log.MessageType.Error);
            throw new MPDbException(errText);
          }
			}

		}

		/// <summary>
		/// Copies the connection's timeout onto the new command and joins the open transaction when
		/// inTransaction is set. Every other helper that runs SQL gets its command from here.
		/// </summary>
		public static OleDbCommand CreateNewCommand( ConnectionParam cnParam )
		{
            try
            {
                OleDbCommand cmd = cnParam.dbConn.CreateCommand();

                cmd.CommandTimeout = cnParam.dbTimeout;
                if (cnParam.inTransaction)
                {
                    cmd.Transaction = cnParam.dbTrans;
                }

                return cmd;
            }
            catch (OleDbException oleEx)
            {
                string errMsg = OleDbBaseHelper.FormatError(oleEx);

                Log.Write(oleEx);
                throw new MPDbException(errMsg, oleEx);
            }
		}

		/// <summary>
		/// Applies the same timeout and transaction settings to an existing command, so a reused
		/// command follows the connection's current transaction state.
		/// </summary>
		public static void UpdateCommand( OleDbCommand cmd, ConnectionParam cnParam )
		{
            try
            {
                cmd.CommandTimeout = cnParam.dbTimeout;
                if (cnParam.inTransaction)
                {
                    cmd.Transaction = cnParam.dbTrans;
                }
            }
            catch (OleDbException oleEx)
            {
                string errMsg = OleDbBaseHelper.FormatError(oleEx);

                Log.Write(oleEx);
                throw new MPDbException(errMsg, oleEx);
            }
		}

		/// <summary>
		/// Gives the command text and, when there are parameters, each "name=value;" pair.
		/// Parameters named "?" show up as "?=value".
		/// </summary>
		public static string GetQueryForLog( OleDbCommand cmd )
		{
			StringBuilder sb = new StringBuilder( "SQL statement: " + cmd.CommandText + Environment.NewLine );
			OleDbParameterCollection parms = cmd.Parameters;
			if( parms.Count == 0 )
			{
				return sb.ToString();
			}

			sb.Append( "Values: " );
			foreach( OleDbParameter p in parms )
			{
				sb.Append( p.ParameterName + "=" );
				// A null value prints as "<null>", while DBNull prints its own text, which is
				// empty.
				if( p.Value != null )
				{
					sb.Append( p.Value.ToString() + ";" );
				}
				else
				{
					sb.Append( "<null>;" );
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Throws when the column counts or the table names differ. With equal counts, it then
		/// checks that every database column name also exists in the input schema.
		/// </summary>
		public static void CheckSchema( DataTable dbTableSchema, DataTable inputDirSchema )
		{
			if( dbTableSchema.Columns.Count != inputDirSchema.Columns.Count ||
				dbTableSchema.TableName != inputDirSchema.TableName )
			{
                string errMsg = string.Format(CultureStrings.ErrTableMapping, 
                    inputDirSchema.TableName, dbTableSchema.TableName);
                Log.Write(errMsg, Log.MessageType.Error);
				throw new MPDbException( errMsg );
			}
			// This loop only runs after the counts have matched, so finding every database column
			// in the input means the two schemas have the same set of column names.
			foreach( DataColumn dbCol in dbTableSchema.Columns )
			{
				if( inputDirSchema.Columns[dbCol.ColumnName] == null )
				{
					string errMsg = string.Format(CultureStrings.InputColAbsent,
						inputDirSchema.TableName, dbCol.ColumnName);
					Log.Write( errMsg, Log.MessageType.Error );
					throw new MPDbException( errMsg );
				}
			}
		}

		/// <summary>
		/// Maps the DbType values it supports to OleDbType; any other value, such as Object or the
		/// unsigned types, is logged and thrown as MPDbException.
		/// </summary>
		public static System.Data.OleDb.OleDbType ConvertDbType( DbType dbType )
		{
			switch( dbType )
			{
				case DbType.AnsiString:
          return OleDbType.VarChar;

				case DbType.AnsiStringFixedLength:
          return OleDbType.Char;

				case DbType.Binary:
          return OleDbType.Binary;

				// Boolean goes to TinyInt, and Byte and SByte both go to SmallInt, so
				// CreateParameter builds those parameters as small integers.
				case DbType.Boolean:
          return OleDbType.TinyInt;

				case DbType.Byte:
          return OleDbType.SmallInt;


				case DbType.Currency:
          return OleDbType.Currency;

				case DbType.DateTime:
          return OleDbType.Date;

				case DbType.Decimal:
          return OleDbType.Decimal;

				case DbType.Double:
          return OleDbType.Double;

				case DbType.Guid:
          return OleDbType.Guid;

				case DbType.Int16:
          return OleDbType.SmallInt;

				case DbType.Int32:
          return OleDbType.Integer;

				case DbType.Int64:
          return OleDbType.BigInt;

				case DbType.SByte:
          return OleDbType.SmallInt;

				case DbType.Single:
          return OleDbType.Single;

				case DbType.String:
          return OleDbType.VarWChar;

				case DbType.StringFixedLength:
          return OleDbType.WChar;

				default:
				{
                    string errMsg = string.Format(CultureStrings.DbTypeNotSupported, dbType.ToString());
					Log.Write( errMsg, Log.MessageType.Error );
					throw new MPDbException( errMsg );
				}
			}
		}
	}
}
