using System;
using System.Data;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// DataTable wrapper.
	/// </summary>
	internal static class MappersHelper
	{
		#region Public methods

		/// <summary>
		/// Returns settings row by key.
		/// </summary>
		/// <param name="table">DataTable.</param>
		/// <param name="keyValue">Key value.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public static DataRow GetSettingRow(DataTable table, int keyValue)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			// The key is formatted into a DataTable.Select filter. Only the key column is
			// compared, so this is an in-memory match, not a database query.
			DataRow[] rows = table.Select(string.Format("{0} = {1}", QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key, keyValue.ToString()));
			// A missing key returns null, and each caller then keeps its default. If a key appears
			// more than once, the first row in Select order is used and the rest are ignored.
			if (rows.Length == 0)
			{
				return null;
			}

			return rows[0];
		}

		/// <summary>
		/// Returns string value.
		/// </summary>
		/// <param name="row">DataRow.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="row"/> is null.</exception>
		public static string GetStringValue(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			// ToString on DBNull gives an empty string, so a NULL value reads as "" and not as
			// null.
			return row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value].ToString();
		}

		/// <summary>
		/// Returns integer value.
		/// </summary>
		/// <param name="row">DataRow.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="row"/> is null.</exception>
		/// <exception cref="MappingConvertException">Unable to convert value to integer.</exception>
		public static int GetIntegerValue(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			try
			{
				// Convert.ToInt32 on a string value parses it with the current culture. A NULL
				// value (DBNull), text, or a number out of range fails, and the catch wraps that
				// failure with the key.
				return Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value]);
			}
			catch (Exception e)
			{
				// The key is read again only to report which setting failed. The original
				// conversion error is kept as the inner exception.
				throw new MappingConvertException(Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key]), e);
			}
		}

		/// <summary>
		/// Returns long value.
		/// </summary>
		/// <param name="row">DataRow.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="row"/> is null.</exception>
		/// <exception cref="MappingConvertException">Unable to convert value to long.</exception>
		public static long GetLongValue(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			try
			{
				return Convert.ToInt64(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value]);
			}
			catch (Exception e)
			{
				throw new MappingConvertException(Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key]), e);
			}
		}

		/// <summary>
		/// Returns value.
		/// </summary>
		/// <param name="row">DataRow.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="row"/> is null.</exception>
		/// <exception cref="MappingConvertException">Unable to convert value to byte.</exception>
		public static byte GetByteValue(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			try
			{
				return Convert.ToByte(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value]);
			}
			catch (Exception e)
			{
				throw new MappingConvertException(Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key]), e);
			}
		}

		/// <summary>
		/// Returns boolean value.
		/// </summary>
		/// <param name="row">DataRow.</param>
		/// <returns></returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="row"/> is null.</exception>
		/// <exception cref="MappingConvertException">Unable to convert value to boolean.</exception>
		public static bool GetBooleanValue(DataRow row)
		{
			if (row == null)
			{
				throw new ArgumentNullException("row");
			}

			string rowValue = row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value].ToString();
			// Only the exact strings "1" and "0" are accepted. "true", " 1" or an empty value all
			// throw MappingConvertException with no inner exception.
			if (rowValue == booleanTrueValue)
			{
				return true;
			}
			if (rowValue == booleanFalseValue)
			{
				return false;
			}

			throw new MappingConvertException(Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key]));
		}

		/// <summary>
		/// Creates new settings table.
		/// </summary>
		/// <returns></returns>
		public static DataTable CreateSettingsTable()
		{
			// Clone copies only the schema (columns and table name), not the rows, so each caller
			// gets an empty table that is independent of the others.
			return settingsTable.Clone();
		}

		/// <summary>
		/// Creates settings row.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <returns><see cref="DataRow"/> instance.</returns>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static DataRow CreateRow(int key, string value, DataTable table)
		{
			// Only the string overload rejects a null value. The value-type overloads cannot
			// receive null.
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}

			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataRow row = table.NewRow();
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key] = key; 
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value] = value;
			return row;
		}

		/// <summary>
		/// Adds string row to table.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static void AddRow(int key, string value, DataTable table)
		{
			DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		/// <summary>
		/// Creates integer row.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <returns><see cref="DataRow"/> instance.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public static DataRow CreateRow(int key, int value, DataTable table)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataRow row = table.NewRow();
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key] = key; 
			// All numeric values are stored as text, since the Value column is a string.
			// GetIntegerValue and the related methods parse them back.
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value] = value.ToString();
			return row;
		}

		/// <summary>
		/// Adds integer row to specified table.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static void AddRow(int key, int value, DataTable table)
		{
			DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		/// <summary>
		/// Creates long row.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <returns><see cref="DataRow"/> instance.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public static DataRow CreateRow(int key, long value, DataTable table)
		{  
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataRow row = table.NewRow();
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key] = key; 
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value] = value.ToString();
			return row;
		}

		/// <summary>
		/// Adds long row to specified table.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static void AddRow(int key, long value, DataTable table)
		{  
			DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		/// <summary>
		/// Creates byte row.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <returns><see cref="DataRow"/> instance.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public static DataRow CreateRow(int key, byte value, DataTable table)
		{ 
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataRow row = table.NewRow();
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key] = key; 
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value] = value.ToString();
			return row;
		}

		/// <summary>
		/// Adds byte row to specified table.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static void AddRow(int key, byte value, DataTable table)
		{
			DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		/// <summary>
		/// Creates boolean row.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <returns><see cref="DataRow"/> instance.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public static DataRow CreateRow(int key, bool value, DataTable table)
		{ 
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			DataRow row = table.NewRow();
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key] = key; 
			// This writes the same "1" and "0" strings that GetBooleanValue accepts, so a bool
			// survives a save and reload.
			row[QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value] = (value) ? booleanTrueValue : booleanFalseValue;
			return row;
		}

		/// <summary>
		/// Adds boolean row to specified table.
		/// </summary>
		/// <param name="key">Key.</param>
		/// <param name="value">Value.</param>
		/// <param name="table">Table.</param>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public static void AddRow(int key, bool value, DataTable table)
		{
			DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}
		#endregion

		#region Private variables

		/// <summary>
		/// Default DataTable for PCServerCfg.
		/// </summary>
		private static DataTable settingsTable;

		/// <summary>
		/// String value corresponding to boolean 'true' value.
		/// </summary>
		private static string booleanTrueValue;

		/// <summary>
		/// String value corresponding to boolean 'false' value.
		/// </summary>
		private static string booleanFalseValue;
		#endregion

		#region Construction

		/// <summary>
		/// Initializes static members for <see cref="MappersHelper"/> class.
		/// </summary>
		static MappersHelper()
		{
			// Create table structure
			DataColumn dataColumnKey = new DataColumn(QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Key, typeof(System.Int32));
			// Key is Int32 and Value is String. The Select filter and every typed getter and
			// setter rely on this schema.
			DataColumn dataColumnValue = new DataColumn(QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.Value, typeof(System.String));

			// Create Table
			settingsTable = new DataTable(QuaneRen.MP2003.Globals.SyncConst.PCServerCfg.TableName);

			// Add columns to table
			settingsTable.Columns.Add(dataColumnKey);
			settingsTable.Columns.Add(dataColumnValue);

			// Initialize private fields
			booleanTrueValue = "1";
			// These literals are the whole boolean format for the stored rows. Changing them would
			// stop rows that are already stored from loading.
			booleanFalseValue = "0";
		}
		#endregion
	}
}
