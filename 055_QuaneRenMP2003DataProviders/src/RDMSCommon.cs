using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// What the database providers and their write streams share: the connection parameters, the
	/// system log switch, SQL literal helpers and the rules for ignored fields.
	/// </summary>
	public class RDMSCommon
	{
		/// <summary>
		/// Connection parameters that LoadConnectionParams reads from the settings file.
		/// </summary>
		private static readonly string[] connectionKeys = new string[]
		{
			DBConst.dbType,
			DBConst.srvLocation,
			DBConst.dbName,
			DBConst.login,
			DBConst.psw,
			DBConst.fullConnection,
			DBConst.dbCodePage
		};

		private const string ErrSysLogNotUsed = "The database was opened without the system log.";

		/// <summary>
		/// Set by Open: whether the provider logs into the system log table.
		/// </summary>
		protected bool useSysLog;

		#region public static methods
		/// <summary>
		/// Connection parameters of the program: those of the DBConst keys that its settings file
		/// holds. A key the file lacks stays out of the table.
		/// </summary>
		public static Hashtable LoadConnectionParams()
		{
			Hashtable conParam = new Hashtable();
			foreach (string key in connectionKeys)
			{
				if (FileSettings.IsParameterExist(key))
				{
					conParam[key] = FileSettings.GetString(key);
				}
			}
			return conParam;
		}

		/// <summary>
		/// Copy of the connection parameters, so that later changes to the caller's table do not
		/// reach the provider.
		/// </summary>
		public static Hashtable CopyParam(Hashtable conParam)
		{
			return new Hashtable(conParam);
		}

		/// <summary>
		/// Drops the unique flag of every column that is not part of the primary key, so that rows
		/// of a query result may repeat values. The primary key itself stays.
		/// </summary>
		public static void ClearUniqueColumns(DataTable table)
		{
			foreach (DataColumn column in table.Columns)
			{
				if (column.Unique && Array.IndexOf(table.PrimaryKey, column) < 0)
				{
					column.Unique = false;
				}
			}
		}

		/// <summary>
		/// Sets AllowDBNull of every column.
		/// </summary>
		public static void SetAllowDBNull(DataTable table, bool allowDBNull)
		{
			foreach (DataColumn column in table.Columns)
			{
				column.AllowDBNull = allowDBNull;
			}
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Throws MPDbException unless the provider was opened with the system log.
		/// </summary>
		protected void CheckSysLog()
		{
			if (!useSysLog)
			{
				Log.Write(ErrSysLogNotUsed, Log.MessageType.Error, this);
				throw new MPDbException(ErrSysLogNotUsed);
			}
		}

		/// <summary>
		/// Whether values of the type are numbers.
		/// </summary>
		protected bool IsNumeric(Type type)
		{
			return type == typeof(byte) || type == typeof(sbyte)
				|| type == typeof(short) || type == typeof(ushort)
				|| type == typeof(int) || type == typeof(uint)
				|| type == typeof(long) || type == typeof(ulong)
				|| type == typeof(float) || type == typeof(double)
				|| type == typeof(decimal);
		}

		/// <summary>
		/// Makes a value written as an SQL literal safe to put into query text: trims it and
		/// doubles the single quotes between its first and last character, so that a quoted
		/// string literal keeps its quotes and its text cannot close it.
		/// </summary>
		protected static string NormalizeValue(string value)
		{
			value = value.Trim();
			if (value.Length < 2)
			{
				return value;
			}
			return value.Substring(0, 1)
				+ value.Substring(1, value.Length - 2).Replace("'", "''")
				+ value.Substring(value.Length - 1, 1);
		}

		/// <summary>
		/// Cuts a string to the column length maxLength; a length of 0 or less means no limit.
		/// </summary>
		protected static string NormalizeString(string value, int maxLength)
		{
			if (value != null && maxLength > 0 && value.Length > maxLength)
			{
				return value.Substring(0, maxLength);
			}
			return value;
		}

		/// <summary>
		/// Whether the field is among the fields to ignore. Names are compared without regard to
		/// case.
		/// </summary>
		protected static bool IsFieldToIgnore(string fieldName, Hashtable fieldsToIgnore)
		{
			object value = null;
			return IsFieldToIgnore(fieldName, fieldsToIgnore, ref value);
		}

		/// <summary>
		/// Whether the field is among the fields to ignore; if so, value receives the value stored
		/// for it (null when there is none).
		/// </summary>
		protected static bool IsFieldToIgnore(string fieldName, Hashtable fieldsToIgnore, ref object value)
		{
			if (fieldsToIgnore == null)
			{
				return false;
			}
			foreach (DictionaryEntry field in fieldsToIgnore)
			{
				if (string.Compare(fieldName, (string)field.Key, true) == 0)
				{
					value = field.Value;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Whether a primary key column of the table is among the fields to ignore.
		/// </summary>
		protected static bool HasPKToIgnore(DataTable tableSchema, Hashtable fieldsToIgnore)
		{
			foreach (DataColumn column in tableSchema.PrimaryKey)
			{
				if (IsFieldToIgnore(column.ColumnName, fieldsToIgnore))
				{
					return true;
				}
			}
			return false;
		}
		#endregion
	}
}
