/*
 * Converts typed setting values to and from rows of a two-column key/value DataTable whose Value
 * column holds text. The static constructor builds a template table once. CreateSettingsTable
 * gives out empty clones of it, the CreateRow/AddRow overloads write int, nullable int, byte, bool
 * or string values into such tables, and GetSettingRow with the Get*Value readers finds a key and
 * parses its text back. Parse failures are rethrown as MappingConvertException carrying the row's
 * integer key, so callers can tell which setting was malformed. Booleans are written as "1" or
 * "0", and only those two strings are accepted when read.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
	internal static class MappersHelper
	{
        /// <summary>
        /// Runs once before the class is first used. It builds the template with an int Key column
        /// and a string Value column, both named from SyncConst, so every table given out has that
        /// schema.
        /// </summary>
        static MappersHelper()
		{
            DataColumn keyColumn = new DataColumn(SyncConst.TSServerCfg.Key, typeof(int));
            DataColumn valueColumn = new DataColumn(SyncConst.TSServerCfg.Value, typeof(string));

            settingsTable = new DataTable(SyncConst.TSServerCfg.TableName);
            settingsTable.Columns.Add(keyColumn);
            settingsTable.Columns.Add(valueColumn);
		}

		public static DataTable CreateSettingsTable()
		{
            // Clone copies only the schema and no rows, so each caller gets its own empty table
            // and the shared template stays empty.
            return settingsTable.Clone();
		}

        public static DataRow GetSettingRow(DataTable table, int keyValue)
        {
            if(table == null)
                throw new ArgumentNullException("table");

            // Builds a filter such as "Key = 5" from the column name and the integer. When several
            // rows share a key, only the first match is returned. Null means there is no row for
            // the key.
            DataRow[] rows = table.Select(String.Format("{0} = {1}", SyncConst.TSServerCfg.Key, keyValue.ToString()));
			if(rows.Length > 0)
				return rows[0];
			else
				return null;
        }

		public static string GetStringValue(DataRow row)
		{
            if (row == null)
                throw new ArgumentNullException("row");

			// A DBNull cell becomes an empty string here, not null.
			return row[SyncConst.TSServerCfg.Value].ToString();
		}

		public static int GetIntegerValue(DataRow row)
		{
            if(row == null)
                throw new ArgumentNullException("row");

			try
			{
				// DBNull raises InvalidCastException and text such as "abc" raises
				// FormatException. The catch below wraps both.
				return Convert.ToInt32(row[SyncConst.TSServerCfg.Value]);
			}
			catch(Exception exception)
			{
                // The key is read again so that the wrapped exception names the setting. If the
                // Key cell itself can't be converted, this line throws instead.
                int keyValue = Convert.ToInt32(row[SyncConst.TSServerCfg.Key]);
				throw new MappingConvertException(keyValue, exception);
			}
		}

        public static byte GetByteValue(DataRow row)
        {
            if (row == null)
                throw new ArgumentNullException("row");

            try
            {
                // Text outside 0–255, such as "300", raises OverflowException, which is wrapped
                // like the other failures.
                return Convert.ToByte(row[SyncConst.TSServerCfg.Value]);
            }
            catch (Exception exception)
            {
                int keyValue = Convert.ToInt32(row[SyncConst.TSServerCfg.Key]);
                throw new MappingConvertException(keyValue, exception);
            }
        }

        public static bool GetBooleanValue(DataRow row)
		{
            if (row == null)
                throw new ArgumentNullException("row");

			string value = row[SyncConst.TSServerCfg.Value].ToString();
			// Only exact "1" or "0" match. Values such as "true", " 1", or the empty string from
			// DBNull fall through to an exception that has no inner cause.
			if(value == booleanTrueValue)
                return true;
			else if(value == booleanFalseValue)
                return false;

            int keyValue = Convert.ToInt32(row[SyncConst.TSServerCfg.Key]);
			throw new MappingConvertException(keyValue);
		}

        public static DataRow CreateRow(int key, string value, DataTable table)
		{
			// Only this overload rejects a null value; the numeric overloads take value types.
			if (value == null)
				throw new ArgumentNullException("value");

			if (table == null)
				throw new ArgumentNullException("table");

			DataRow row = table.NewRow();

            row[SyncConst.TSServerCfg.Key] = key;
            row[SyncConst.TSServerCfg.Value] = value;
			return row;
		}

		public static void AddRow(int key, string value, DataTable table)
		{
            DataRow row = MappersHelper.CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		public static DataRow CreateRow(int key, int value, DataTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			DataRow row = table.NewRow();

			row[SyncConst.TSServerCfg.Key] = key;
			// The integer is stored as text. For example, 8080 becomes "8080", which
			// GetIntegerValue parses back.
			row[SyncConst.TSServerCfg.Value] = value.ToString();

			return row;
		}

		public static void AddRow(int key, int value, DataTable table)
		{
            DataRow row = MappersHelper.CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		public static DataRow CreateRow(int key, int? value, DataTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			DataRow row = table.NewRow();

			row[SyncConst.TSServerCfg.Key] = key;
			// A null nullable int is written as DBNull. Reading that row with GetIntegerValue
			// would raise MappingConvertException.
			if (value != null)
				row[SyncConst.TSServerCfg.Value] = value.ToString();
			else
				row[SyncConst.TSServerCfg.Value] = DBNull.Value;

			return row;
		}

		public static void AddRow(int key, int? value, DataTable table)
		{
            DataRow row = MappersHelper.CreateRow(key, value, table);
			table.Rows.Add(row);
		}

        public static DataRow CreateRow(int key, byte value, DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");

            DataRow row = table.NewRow();

            row[SyncConst.TSServerCfg.Key] = key;
            row[SyncConst.TSServerCfg.Value] = value.ToString();

            return row;
        }

		public static void AddRow(int key, byte value, DataTable table)
		{
            DataRow row = CreateRow(key, value, table);
			table.Rows.Add(row);
		}

        public static DataRow CreateRow(int key, bool value, DataTable table)
		{
			if (table == null)
				throw new ArgumentNullException("table");

			DataRow row = table.NewRow();

			row[SyncConst.TSServerCfg.Key] = key;
            // Writes the same "1"/"0" strings that GetBooleanValue accepts, so a value
            // round-trips.
            row[SyncConst.TSServerCfg.Value] = (value ? booleanTrueValue : booleanFalseValue);

			return row;
		}

        public static void AddRow(int key, bool value, DataTable table)
		{
            DataRow row = MappersHelper.CreateRow(key, value, table);
			table.Rows.Add(row);
		}

		/// <summary>
		/// Created by the static constructor and only ever cloned; rows are never added to it.
		/// </summary>
		private static DataTable settingsTable;
        private static string booleanTrueValue = "1";
        private static string booleanFalseValue = "0";
	}

    /// <summary>
    /// Reports a setting whose stored value could not be converted. KeyValue holds that setting's
    /// key, and the wrapping constructor passes an empty message, so the detail comes from the key
    /// and the inner exception.
    /// </summary>
    internal class MappingConvertException : Exception
    {
        public MappingConvertException(int keyValue)
        {
            this.keyValue = keyValue;
        }

        public MappingConvertException(int keyValue, Exception innerException)
            : base(String.Empty, innerException)
        {
            this.keyValue = keyValue;
        }

        public int KeyValue
        {
            get
            {
                return this.keyValue;
            }
        }

        private int keyValue;
    }
}
