using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// One parameter of a dialect-neutral query. In the query text it is written as
	/// <see cref="ParamsPref"/> followed by <see cref="ParamName"/>; the provider takes the
	/// parameter type from column <see cref="FieldName"/> of table <see cref="DirName"/>, or from
	/// <see cref="DbType"/> when that is set.
	/// </summary>
	public class QueryParam
	{
		/// <summary>
		/// Prefix of parameter placeholders in the text of a PrepQuery. Each provider replaces it
		/// with its own parameter marker.
		/// </summary>
		public const char ParamsPref = ':';

		/// <summary>
		/// Parameter typed after a table column, with no value yet.
		/// </summary>
		/// <param name="dirName">Table whose column gives the parameter type.</param>
		/// <param name="fieldName">Column that gives the parameter type.</param>
		/// <param name="paramName">Parameter name as written in the query text after the prefix.</param>
		public QueryParam(string dirName, string fieldName, string paramName)
			: this(dirName, fieldName, paramName, null)
		{
		}

		/// <summary>
		/// Parameter typed after a table column, with its value.
		/// </summary>
		/// <param name="dirName">Table whose column gives the parameter type.</param>
		/// <param name="fieldName">Column that gives the parameter type.</param>
		/// <param name="paramName">Parameter name as written in the query text after the prefix.</param>
		/// <param name="paramValue">Value; null is sent as DBNull.</param>
		public QueryParam(string dirName, string fieldName, string paramName, object paramValue)
		{
			this.dirName = dirName;
			this.fieldName = fieldName;
			this.paramName = paramName;
			this.paramValue = paramValue;
		}

		/// <summary>
		/// Table whose column gives the parameter type.
		/// </summary>
		public string DirName
		{
			get
			{
				return dirName;
			}
		}

		/// <summary>
		/// Column that gives the parameter type.
		/// </summary>
		public string FieldName
		{
			get
			{
				return fieldName;
			}
		}

		/// <summary>
		/// Parameter name without the prefix.
		/// </summary>
		public string ParamName
		{
			get
			{
				return paramName;
			}
		}

		/// <summary>
		/// Parameter value.
		/// </summary>
		public object ParamValue
		{
			get
			{
				return paramValue;
			}
			set
			{
				paramValue = value;
			}
		}

		/// <summary>
		/// Explicit type of the parameter. When it is set the parameter is typed by it and not by
		/// a table column.
		/// </summary>
		public DbType? DbType
		{
			get
			{
				return dbType;
			}
			set
			{
				dbType = value;
			}
		}

		/// <summary>
		/// Size of an explicitly typed parameter.
		/// </summary>
		public int Size
		{
			get
			{
				return size;
			}
			set
			{
				size = value;
			}
		}

		/// <summary>
		/// Precision of an explicitly typed parameter, 0 for none.
		/// </summary>
		public byte Precision
		{
			get
			{
				return precision;
			}
			set
			{
				precision = value;
			}
		}

		/// <summary>
		/// Scale of an explicitly typed parameter.
		/// </summary>
		public byte Scale
		{
			get
			{
				return scale;
			}
			set
			{
				scale = value;
			}
		}

		private string dirName;
		private string fieldName;
		private string paramName;
		private object paramValue;
		private DbType? dbType;
		private int size;
		private byte precision;
		private byte scale;
	}
}
