/*
 * Static helpers for a MySQL data provider: they format MySqlException text for logs, build select
 * statements for directory tables, read column metadata from information_schema, turn it into
 * typed MySqlParameters, fill parameter values and mark fetched rows with UPDATENUM=1.
 * FillColumnsType is the shared schema step: MarkRecordsAsRead and FillParameterCollection call it
 * to learn each column's MySqlDbType, length and precision, and CreateParameter builds parameters
 * from those records. Commands come from CreateNewCommand, which applies the timeout and, when
 * inTransaction is set, the transaction held in the ConnectionParam. Where a MySqlException is
 * caught, it is logged and rethrown wrapped in MPDbException.
 */
#region Using Directives
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Text;

using MySql.Data.MySqlClient;
using QuaneRen.MP2003.Globals;

#endregion

namespace QuaneRen.MP2003.DataProviders.MySQL
{
	#region Class MySqlBaseHelper
	
	/// <summary>
	/// Every member is static, so callers use the type directly and share the one SAreaQueries
	/// table.
	/// </summary>
	internal sealed class MySqlBaseHelper
	{
		#region Error formatting

		/// <summary>
		/// Short form with type, message and source, each ending in a newline; the catch blocks
		/// below use it as the MPDbException message.
		/// </summary>
		public static string FormatError(MySqlException e)
		{
			return ("ExceptionType: " + e.GetType().ToString() + Environment.NewLine
				+ "Message: " + e.Message + Environment.NewLine
				+ "Source: " + e.Source + Environment.NewLine);
		}

		/// <summary>
		/// Adds the server error number, the ErrorCode value and the caller's text; unlike the
		/// short form, the last line has no trailing newline.
		/// </summary>
		public static string FormatError(MySqlException e, string userInfo)
		{
			return ("ExceptionType: " + e.GetType().ToString() + Environment.NewLine
				+ "Message: " + e.Message + Environment.NewLine	
				+ "Source: " + e.Source + Environment.NewLine
				+ "Error type number: " + e.Number.ToString() + Environment.NewLine
				+ "HRESULT: " + e.ErrorCode.ToString() + Environment.NewLine
				+ "Additional Info: " + userInfo );
		}

		#endregion

		#region FillRecords support

		/// <summary>
		/// Loaded once when the type initializes. Lookups use the trimmed, upper-cased directory
		/// name, so only keys in that form can match, and each value is a format string whose {0}
		/// receives the sale area id.
		/// </summary>
		private static readonly Hashtable SAreaQueries = 
			DBConst.GetSAreaQueries();
		
		public static void MarkRecordsAsRead( DataTable sourceTable,
			ConnectionParam cnParam )
		{
			if ( sourceTable.Rows.Count == 0 )
			{
				// no records in the table
				return;
			}

			MySqlCommand command = null;
			try
			{
				command = MySqlBaseHelper.CreateNewCommand( cnParam );
				MySqlParameterCollection paramsList = command.Parameters;

				// get the PK columns list
				DataColumn[] pks = sourceTable.PrimaryKey;
				if ( pks.Length == 0 )
				{
					string err = string.Format( CultureStrings.ErrMarkRead, sourceTable.TableName );
					QuaneRen.Globals.Log.Write( err, QuaneRen.Globals.Log.MessageType.Error );
					throw new MPDbException( err );
				}

				// find out fields' length, types, etc.
				BaseColTypeInfo[] cols = MySqlBaseHelper.FillColumnsType(
					sourceTable.TableName, cnParam );
				
				StringBuilder query = new StringBuilder( "update " + sourceTable.TableName 
					+ " set UPDATENUM=1 where " );
				bool needAnd = false;
				for ( int i = 0; i < pks.Length; i++ )
				{
					if ( needAnd )
					{
						query.Append( " and " );
					}
					needAnd = true;

					query.Append( pks[i].ColumnName );
					query.Append( "=@" );
					query.Append( pks[i].ColumnName );

					// make parameter
					StringBuilder paramName = new StringBuilder( "@" );
					paramName.Append( pks[i].ColumnName );
					// The schema array is indexed by the DataColumn ordinal, so the DataTable's
					// column order must match the database column order that FillColumnsType
					// returns.
					BaseColTypeInfo paramScheme = cols[ pks[i].Ordinal ];
					int size = pks[i].MaxLength;
					// DataColumn.MaxLength is -1 when no length is set, and that value is clamped
					// to a size of 0 here.
					if ( size < 0 ) size = 0;

					MySqlParameter newParam = new MySqlParameter(
						paramName.ToString(), paramScheme.DataType, size);
					if ( paramScheme.hasPrecision )
					{
						newParam.Precision = paramScheme.Precision;
						newParam.Scale = paramScheme.Scale;
					}
					paramsList.Add( newParam );
				}
				command.CommandText = query.ToString();
				// Parameters are added in the same order as pks, so the positional index used in
				// the row loop matches each key column.
				command.Prepare();

				foreach ( DataRow row in sourceTable.Rows )
				{
					for ( int i = 0; i < pks.Length; i++ )
					{
						command.Parameters[i].Value = row[ pks[i].Ordinal ];
					}
					// Each row runs as its own statement; if one fails, the earlier rows stay
					// updated unless the caller's transaction is rolled back.
					command.ExecuteNonQuery();
				}
			}
			catch ( MySqlException ex )
			{
				// Only MySqlException is wrapped here; the MPDbException for a missing primary key
				// passes through unchanged.
				string s=FormatError( ex );
				QuaneRen.Globals.Log.Write( ex );
				throw new MPDbException( s, ex );
			}
		}

		#endregion

		#region BuildQuery support

		public static string GetDirBuildQuery( string dirName, string condWhere,
			string condOrder, string saleAreaID )
		{
			return GetDirBuildQuery( dirName, condWhere, condOrder, saleAreaID, 0 );
		}

		/// <summary>
		/// Trims every input and upper-cases the directory name, so null arguments throw. Example:
		/// " goods ", "PRICE&gt;0", "NAME", area "0", topCount 10 gives "select * from GOODS where
		/// (PRICE&gt;0) order by NAME limit 10". With area "5" and a GOODS template, the output is
		/// the template formatted with 5, then " and (PRICE&gt;0) ", then " order by NAME", and the
		/// limit is left off.
		/// </summary>
		public static string GetDirBuildQuery( string dirName, string condWhere,
			string condOrder, string saleAreaID, int topCount )
		{
			// normalize
			dirName = dirName.ToUpper().Trim();
			condWhere = condWhere.Trim();
			condOrder = condOrder.Trim();
			saleAreaID = saleAreaID.Trim();

			bool areaDefined = false;
			// Both an empty id and "0" mean no sale area, and either one leads to the plain
			// select.
			if ( saleAreaID.Length > 0 && saleAreaID != "0" )
			{
				// area is defined
				areaDefined = true;
			}
			
			string query = "";

			if ( areaDefined && (SAreaQueries.ContainsKey( dirName )) )
			{
				// do all area magic
				query = Convert.ToString( SAreaQueries [ dirName ] );
				query = String.Format( query, saleAreaID );
				if ( condWhere.Trim().Length != 0 )
				{
					// The filter is joined with "and", so it adds to whatever conditions the
					// formatted template already has.
					query += String.Format( " and ({0}) ", condWhere );
				}
			}
			else
			{
				// regular behavior
				if (topCount > 0)
				{
					query = "select * from " + dirName;
				}
				else
				{
					query = "select * from " + dirName;
				}
				if ( condWhere.Length != 0 )
				{
					query = query + " where (" + condWhere + ")";
				}
			}

			if ( condOrder.Length != 0 )
			{
				query = query + " order by " + condOrder;
			}
			// MySQL takes the row count as LIMIT at the end of the statement.
			if ( topCount > 0 && !(areaDefined && SAreaQueries.ContainsKey( dirName )) )
				query = query + " limit " + topCount;

			return query;
		}

		#endregion

		#region Get column helper

		/// <summary>
		/// Returns the first column whose name matches ignoring case; if none matches, it throws
		/// MPDbException.
		/// </summary>
		public static BaseColTypeInfo GetColumn( BaseColTypeInfo[] cols,
			string colName )
		{
			foreach ( BaseColTypeInfo col in cols )
			{
				if ( String.Compare( col.fieldName, colName, true ) == 0 )
				{
					return col;
				}
			}

			//should never be here
			throw new MPDbException( string.Format(CultureStrings.ColumnNotFound, 
				colName) );
		}

		#endregion
		
		#region Parameters support

		/// <summary>
		/// Loads the schema once per directory named in the query's parameters and gives each
		/// parameter the type, size and precision of its matched column, compared ignoring case.
		/// Typed parameters are added afterwards, so the collection holds directory parameters
		/// first. Any unmatched field is logged and stops the whole fill.
		/// </summary>
		public static void FillParameterCollection( MySqlParameterCollection sqlParamList,
			PrepQuery prepQuery, ConnectionParam dbConnParam )
		{
			foreach ( string dirName in prepQuery.Parameters.GetDirsList() )
			{
				BaseColTypeInfo[] cols = MySqlBaseHelper.FillColumnsType(
					dirName, dbConnParam );

				foreach ( QueryParam qp in prepQuery.Parameters.GetParamList(dirName) )
				{
					BaseColTypeInfo found = new BaseColTypeInfo();
					bool fndFlag = false;
					foreach ( BaseColTypeInfo f in cols )
					{
						if ( string.Compare( f.fieldName, qp.FieldName, true ) == 0 )
						{
							fndFlag =true;
							found = f;
							break;
						}
					}
					if ( fndFlag == false )
					{
						MPDbException erx= new MPDbException( string.Format( CultureStrings.DirColumnNotFound, 
							qp.FieldName, dirName ) );
						QuaneRen.Globals.Log.Write( erx );
						throw erx;
					}
					sqlParamList.Add( MySqlBaseHelper.CreateParameter(
						found, qp.ParamName ) );
				}
			}

			// add typed parameters
			foreach ( QueryParam qp in prepQuery.Parameters.GetTypedParamList() )
			{
				BaseColTypeInfo found=new BaseColTypeInfo();
				// DbType is read through Value, so a typed parameter with no DbType throws before
				// any conversion.
				found.DataType = MySqlBaseHelper.ConvertDbType(qp.DbType.Value);
				found.fieldName = null;
				// Precision and scale are applied only when precision is nonzero, so a scale given
				// with zero precision is dropped.
				found.hasPrecision = qp.Precision!=0;
				// A negative Size makes CreateParameter use the constructor without a size.
				found.MaxLength = qp.Size;
				found.ordinal = -1;
				found.Precision = qp.Precision;
				found.Scale = qp.Scale;
			
				sqlParamList.Add( MySqlBaseHelper.CreateParameter(found,qp.ParamName ) );
			}
		}
		
		/// <summary>
		/// Looks up each parameter's value by its name without the '@' that CreateParameter adds. A
		/// null value becomes DBNull.Value so the provider sends SQL NULL. An ArgumentException
		/// from the lookup, such as an unknown name, is logged and wrapped.
		/// </summary>
		public static void FillParamsValue( MySqlParameterCollection sqlParamList,
			PrepQuery prepQuery )
		{
			foreach ( MySqlParameter p in sqlParamList )
			{
				// erase prepending '@' of parameter name, because
				//  parameter name of prepQuery do not have this prefix
				string name = p.ParameterName.Substring( 1, p.ParameterName.Length - 1 );

				object o;

				try
				{
					o = prepQuery.Parameters.GetValue( name );

					if ( o == null )
					{
						p.Value = DBNull.Value;
					}
					else
					{
						p.Value = o;
					}
				}
				catch ( ArgumentException argEx )
				{
					string s=string.Format( CultureStrings.ErrSQLParamSearch, 
						name, argEx.Message );
					QuaneRen.Globals.Log.Write( s, QuaneRen.Globals.Log.MessageType.Error);
					throw new MPDbException( s, argEx );
				}
			}
		}

		/// <summary>
		/// Uses the column's own name as the parameter name.
		/// </summary>
		public static MySqlParameter CreateParameter( BaseColTypeInfo colTypeInfo )
		{
			return CreateParameter(colTypeInfo, colTypeInfo.fieldName);
		}

		/// <summary>
		/// Prefixes the name with '@'. A negative MaxLength means the schema has no character
		/// length, so the size is omitted: an int column gets no size, while varchar(50) gets 50.
		/// </summary>
		public static MySqlParameter CreateParameter( BaseColTypeInfo colTypeInfo,
			string paramName )
		{
			MySqlParameter tmp = null;
			if ( colTypeInfo.MaxLength < 0 )
			{
				tmp = new MySqlParameter( "@" + paramName, colTypeInfo.DataType );
			}
			else
			{
				tmp = new MySqlParameter( "@" + paramName, 
					colTypeInfo.DataType, colTypeInfo.MaxLength );
			}
			if ( colTypeInfo.hasPrecision )
			{
				tmp.Precision = colTypeInfo.Precision;
				tmp.Scale = colTypeInfo.Scale;
			}
			
			return tmp;
		}

		#endregion

		#region Schema-related operations
		
		/// <summary>
		/// Reads the table's columns from information_schema in the schema named by cnParam.dbName,
		/// ordered by ordinal_position, so array index i is the i-th column. A result with no rows
		/// is treated as a missing table and thrown. Only MySqlException is wrapped in the catch.
		/// </summary>
		public static BaseColTypeInfo[] FillColumnsType( string tableName,
			ConnectionParam cnParam )
		{
			try
			{
				MySqlCommand selectCmd = MySqlBaseHelper.CreateNewCommand( cnParam );
				selectCmd.CommandText =
					"select * from information_schema.columns where table_name=@tableName and table_schema=@schemaName order by ordinal_position";
				selectCmd.Parameters.AddWithValue( "@tableName", tableName );
				selectCmd.Parameters.AddWithValue( "@schemaName", cnParam.dbName );

				DataTable dbSource = new DataTable( "SchemaCols" );
				MySqlDataAdapter dbAdapter = new MySqlDataAdapter( selectCmd );
				dbAdapter.Fill( dbSource );
				
				if ( dbSource.Rows.Count == 0 )
				{
					string l = string.Format( CultureStrings.ErrSchemaDirNotFound, 
						tableName );
					QuaneRen.Globals.Log.Write( l, QuaneRen.Globals.Log.MessageType.Error );
					throw new MPDbException( l );
				}

				// Fields are assigned directly on the array elements, so BaseColTypeInfo is a
				// value type here and each slot starts with default values.
				BaseColTypeInfo[] cti = new BaseColTypeInfo[dbSource.Rows.Count];
				for ( int i = 0; i < dbSource.Rows.Count; i++ )
				{
					DataRow r = dbSource.Rows[i];
					// Zero-based, matching DataColumn.Ordinal as MarkRecordsAsRead uses it.
					cti[i].ordinal = i;
					cti[i].fieldName = Convert.ToString(r["COLUMN_NAME"]).Trim();
					object tmp = r["CHARACTER_MAXIMUM_LENGTH"];
					if ( tmp is DBNull )
					{
						// -1 marks a column with no character length, such as a numeric or date
						// column; CreateParameter treats it as no size.
						cti[i].MaxLength = -1;
					}
					else
					{
						// longtext and longblob report 4294967295, past an int
						cti[i].MaxLength = (int)Math.Min( Convert.ToInt64( tmp ), int.MaxValue );
					}
					// A data_type that GetSqlType does not list throws, so one unmapped column
					// makes the whole table fail.
					MySqlDbType mt = MySqlBaseHelper.GetSqlType( 
						r["data_type"].ToString() );
					cti[i].DataType = mt;
					
					object tmp1 = r["NUMERIC_PRECISION"];
					object tmp2 = r["NUMERIC_SCALE"];
					// Precision is recorded only when both values are present; a column with
					// either one missing gets no precision or scale.
					if ( (tmp1 is DBNull) || (tmp2 is DBNull) )
					{
						// no precision indeed
						cti[i].Precision = 0;
						cti[i].Scale = 0;
						cti[i].hasPrecision = false;
					}
					else
					{
						// has precision information
						cti[i].Precision = Convert.ToByte( tmp1 );
						cti[i].Scale = Convert.ToByte( tmp2 );
						cti[i].hasPrecision = true;
					}
				}
				return cti;
			}
			catch ( MySqlException ex )
			{
				string s= MySqlBaseHelper.FormatError( ex );
				QuaneRen.Globals.Log.Write( ex );
				throw new MPDbException( s, ex );
			}
		}
		
		/// <summary>
		/// Maps a provider type to the CLR type used for its values. All date and time kinds, Time
		/// included, map to DateTime, Float maps to double and Bit to bool. Double and String have
		/// no case and throw, even though GetSqlType returns them for "double" and "char".
		/// </summary>
		public static Type GetTypeBySql( MySqlDbType dbType )
		{	
			switch ( dbType )
			{
				case MySqlDbType.VarChar:
				case MySqlDbType.Text:
				case MySqlDbType.TinyText:
				case MySqlDbType.LongText:
				case MySqlDbType.MediumText:
				{
					return typeof( string );
				}
				
				case MySqlDbType.Int64:
				{
					return typeof( Int64 );
				}
				case MySqlDbType.Int24:
				{
					return typeof( int );
				}
				case MySqlDbType.Int32:
				{
					return typeof( int );
				}
				case MySqlDbType.Int16:
				{
					return typeof( short );
				}

				case MySqlDbType.UInt64:
				{
					return typeof( UInt64 );
				}
				case MySqlDbType.UInt32:
				{
					return typeof( uint );
				}
				case MySqlDbType.UInt16:
				{
					return typeof( ushort );
				}
				case MySqlDbType.Byte:
				{
					return typeof( byte );
				}

				case MySqlDbType.Timestamp:
				{
					return typeof( DateTime );
				}
				case MySqlDbType.Bit:
				{
					return typeof( bool );
				}

				case MySqlDbType.Date:
				case MySqlDbType.Datetime:
				case MySqlDbType.Newdate:
				case MySqlDbType.Time:
				{
					return typeof( DateTime );
				}
				
				case MySqlDbType.NewDecimal:
				case MySqlDbType.Decimal:
				{
					return typeof( Decimal );
				}
				case MySqlDbType.Float:
				{
					return typeof(double);
				}
				case MySqlDbType.Guid:
				{
					return typeof( System.Guid );
				}
				case MySqlDbType.TinyBlob:
				case MySqlDbType.Blob:
				case MySqlDbType.MediumBlob:
				case MySqlDbType.LongBlob:
				case MySqlDbType.Binary:
				case MySqlDbType.VarBinary:
				{
					return typeof( byte[] );
				}
				default:
				{
					string s=CultureStrings.UnknownFldType + dbType.ToString(); 
					QuaneRen.Globals.Log.Write( s, QuaneRen.Globals.Log.MessageType.Error );
					throw new MPDbException( s );
				}
			}
		}

		public static MySqlDbType GetSqlType( string typeName )
		{
			// Only the listed MySQL type names are mapped; any other name, such as mediumint or
			// time, throws.
			if ( typeName.ToLower() =="bigint")
			{
				return MySqlDbType.Int64;
			}
			else if ( typeName.ToLower() =="binary")
			{
				return MySqlDbType.Binary;
			} 
			else if ( typeName.ToLower() =="blob")
			{
				return MySqlDbType.Blob;
			} 
			else if ( typeName.ToLower() =="mediumblob")
			{
				return MySqlDbType.MediumBlob;
			} 
			else if ( typeName.ToLower() =="longblob")
			{
				return MySqlDbType.LongBlob;
			} 
			else if ( typeName.ToLower() =="bit")
			{
				return MySqlDbType.Bit;
			}
			
			else if ( typeName.ToLower() =="datetime")
			{
				return MySqlDbType.Datetime;
			} 
			else if ( typeName.ToLower() =="date")
			{
				return MySqlDbType.Date;
			} 
			else if ( typeName.ToLower() =="decimal")
			{
				return MySqlDbType.Decimal;
			} 
			else if ( typeName.ToLower() =="float")
			{
				return MySqlDbType.Float;
			} 
			else if ( typeName.ToLower() =="double")
			{
				return MySqlDbType.Double;
			} 
			else if ( typeName.ToLower() =="int")
			{
				return MySqlDbType.Int32;
			} 
			else if ( typeName.ToLower() =="smallint")
			{
				return MySqlDbType.Int16;
			}
			else if ( typeName.ToLower() =="text")
			{
				return MySqlDbType.Text;
			} 
			else if ( typeName.ToLower() =="longtext")
			{
				return MySqlDbType.LongText;
			} 
			else if ( typeName.ToLower() =="mediumtext")
			{
				return MySqlDbType.MediumText;
			} 
			else if ( typeName.ToLower() =="tinytext")
			{
				return MySqlDbType.TinyText;
			} 
			else if ( typeName.ToLower() =="timestamp")
			{
				return MySqlDbType.Timestamp;
			} 
			else if ( typeName.ToLower() =="tinyint")
			{
				// tinyint maps to Byte.
				return MySqlDbType.Byte;
			} 
			else if ( typeName.ToLower() =="varbinary")
			{
				return MySqlDbType.VarBinary;
			} 
			else if ( typeName.ToLower() =="varchar")
			{
				return MySqlDbType.VarChar;
			}
			else if ( typeName.ToLower() =="char")
			{
				return MySqlDbType.String;
			}
			else
			{
				// The message is UnknownFldType followed by the raw type name, and it is logged
				// before the throw.
				string s=CultureStrings.UnknownFldType+ typeName; 
				QuaneRen.Globals.Log.Write( s, QuaneRen.Globals.Log.MessageType.Error );
				throw new MPDbException( s );
			}
		}

		#endregion

		#region Command wrappers

		/// <summary>
		/// Casts the connection's command to MySqlCommand, so a connection from another provider
		/// fails with InvalidCastException, which the catch does not handle. The caller owns the
		/// returned command.
		/// </summary>
		public static MySqlCommand CreateNewCommand( ConnectionParam cnParam )
		{
			try
			{
				MySqlCommand cmd = (MySqlCommand)cnParam.dbConn.CreateCommand();
				cmd.CommandTimeout = cnParam.dbTimeout;
				if ( cnParam.inTransaction )
				{
					cmd.Transaction = cnParam.dbTrans;
				}

				return cmd;
			}
			catch ( MySqlException ex )
			{
				string s=FormatError( ex );
				QuaneRen.Globals.Log.Write( ex );
				throw new MPDbException( s, ex );
			}
		}

		/// <summary>
		/// Applies the same timeout and transaction rules to an existing command. When
		/// inTransaction is false, any transaction already on the command stays as it is.
		/// </summary>
		public static void UpdateCommand( MySqlCommand cmd,
			ConnectionParam cnParam )
		{
			try
			{
				cmd.CommandTimeout = cnParam.dbTimeout;
				if ( cnParam.inTransaction )
				{
					cmd.Transaction = cnParam.dbTrans;
				}
			}
			catch ( MySqlException ex )
			{
				string s=FormatError( ex );
				QuaneRen.Globals.Log.Write( ex );
				throw new MPDbException( s, ex );
			}
		}

		public static string GetQueryForLog( MySqlCommand cmd )
		{
			StringBuilder s = new StringBuilder( 
				"SQL statement: " + cmd.CommandText + Environment.NewLine );
			
			MySqlParameterCollection p = cmd.Parameters;
			if ( p.Count == 0 )
			{
				return s.ToString();
			}
			
			s.Append( "Values: " );
			
			foreach ( MySqlParameter par in p )
			{
				s.Append(  par.ParameterName + "=" );
				if ( par.Value != null )
				{
					s.Append( par.Value.ToString() + ";" );
				}
				else
				{
					s.Append( "<null>;" );
				}
			}

			return s.ToString();
		}

		#endregion

		#region Data Table schema and connection checking support

		/// <summary>
		/// Requires equal column counts and identical table names, then requires every database
		/// column to exist by name in the input table. Together these mean both tables have the
		/// same set of columns, though the order may differ.
		/// </summary>
		public static void CheckSchema( DataTable dbTableSchema,
			DataTable inputDirSchema )
		{
			// check columns count
			if ( dbTableSchema.Columns.Count != inputDirSchema.Columns.Count
				|| dbTableSchema.TableName != inputDirSchema.TableName )
			{
				string err = string.Format( CultureStrings.ErrTableMapping, 
					inputDirSchema.TableName, dbTableSchema.TableName );
				QuaneRen.Globals.Log.Write( err, QuaneRen.Globals.Log.MessageType.Error );
				throw new MPDbException( err );
			}

			// check columns correspondence
			foreach ( DataColumn dbColumn in dbTableSchema.Columns )
			{
				if ( inputDirSchema.Columns[ dbColumn.ColumnName ] == null )
				{
					string err = string.Format( CultureStrings.InputColAbsent,
						inputDirSchema.TableName, dbColumn.ColumnName );
					QuaneRen.Globals.Log.Write( err, QuaneRen.Globals.Log.MessageType.Error );
					throw new MPDbException( err );
				}
			}
		}

		/// <summary>
		/// Both fixed-length and variable strings map to VarChar, Double and Single both map to
		/// Float, SByte maps to Byte and Xml maps to LongText. Any other DbType, such as Date,
		/// Currency or the unsigned kinds, is logged and thrown.
		/// </summary>
		public static MySqlDbType ConvertDbType( DbType dbType )
		{
			switch ( dbType )
			{
				case DbType.AnsiString:
				{
					return MySqlDbType.VarChar;
				}
				case DbType.AnsiStringFixedLength:
				{
					return MySqlDbType.VarChar;
				}
				case DbType.Binary:
				{
					return MySqlDbType.Binary;
				}
				case DbType.Boolean:
				{
					return MySqlDbType.Bit;
				}
				case DbType.Byte:
				{
					return MySqlDbType.Byte;
				}
				case DbType.DateTime:
				{
					return MySqlDbType.Datetime;
				}
				case DbType.Decimal:
				{
					return MySqlDbType.Decimal;
				}
				case DbType.Double:
				{
					return MySqlDbType.Float;
				}
				case DbType.Guid:
				{
					return MySqlDbType.Guid;
				}
				case DbType.Int16:
				{
					return MySqlDbType.Int16;
				}
				case DbType.Int32:
				{
					return MySqlDbType.Int32;
				}
				case DbType.Int64:
				{
					return MySqlDbType.Int64;
				}
				case DbType.SByte:
				{
					return MySqlDbType.Byte;
				}
				case DbType.Single:
				{
					return MySqlDbType.Float;
				}
				case DbType.String:
				{
					return MySqlDbType.VarChar;
				}
				case DbType.StringFixedLength:
				{
					return MySqlDbType.VarChar;
				}
				case DbType.Xml:
				{
					return MySqlDbType.LongText;
				}
				default:
				{
					string err = string.Format(CultureStrings.DbTypeNotSupported, 
						dbType.ToString() );
					QuaneRen.Globals.Log.Write( err, 
						QuaneRen.Globals.Log.MessageType.Error );
					throw new MPDbException( err );
				}
			}
		}

		#endregion

	}
	
	#endregion
}
