/*
 * Maps integer keys to string values in a DataTable whose column and table names are given to the
 * constructor. AddRow encodes values as invariant-culture strings, with booleans as "1" or "0".
 * The Get methods decode these strings, so a value written by AddRow reads back the same.
 */
using System;
using System.Data;
using System.Globalization;

namespace QuaneRen.MP2003.CommonUnits.SettingsMapping
{
    /// <summary>
    /// Настройки в виде таблицы "ключ - значение": поиск строки по ключу,
    /// чтение значения нужного типа, создание таблицы и добавление строк.
    /// Значения хранятся строками (инвариантная культура).
    /// </summary>
    public class MapperHelper
    {
        public MapperHelper(string keyField, string valueField, string tableName)
        {
            this.keyField = keyField;
            this.valueField = valueField;
            this.tableName = tableName;
        }

        /// <summary>
        /// Строка таблицы с указанным ключом или null.
        /// </summary>
        public DataRow GetSettingRow(DataTable table, int key)
        {
            if (table == null || !table.Columns.Contains(keyField))
                return null;
            foreach (DataRow row in table.Rows)
            {
                // Deleted rows are skipped because reading their fields throws, and a null key
                // never matches. Because keys go through Convert.ToInt32, a key column holding
                // "12" or 12L also matches key 12.
                if (row.RowState != DataRowState.Deleted && row[keyField] != DBNull.Value
                    && Convert.ToInt32(row[keyField], CultureInfo.InvariantCulture) == key)
                    return row;
            }
            return null;
        }

        public string GetStringValue(DataRow row)
        {
            return row[valueField] == DBNull.Value ? null : Convert.ToString(row[valueField], CultureInfo.InvariantCulture);
        }

        public int GetIntegerValue(DataRow row)
        {
            // A DBNull value makes GetStringValue return null, and int.Parse then throws.
            return int.Parse(GetStringValue(row), NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public bool GetBooleanValue(DataRow row)
        {
            string value = GetStringValue(row);
            if (value == "1")
                return true;
            if (value == "0")
                return false;
            // Besides AddRow's "1" and "0", text such as "True" or "false" is accepted; anything
            // else throws.
            return bool.Parse(value);
        }

        /// <summary>
        /// Пустая таблица настроек (ключ - число, значение - строка).
        /// </summary>
        public DataTable CreateSettingsTable()
        {
            DataTable table = new DataTable(tableName);
            table.Columns.Add(keyField, typeof(int));
            table.Columns.Add(valueField, typeof(string));
            // The primary key makes adding a second row with the same key throw.
            table.PrimaryKey = new DataColumn[] { table.Columns[keyField] };
            return table;
        }

        public void AddRow(int key, object value, DataTable table)
        {
            DataRow row = table.NewRow();
            row[keyField] = key;
            // Example: AddRow(3, 2.5, t) stores "2.5" under any current culture, and AddRow(4,
            // false, t) stores "0".
            if (value == null)
                row[valueField] = DBNull.Value;
            else if (value is bool)
                row[valueField] = (bool)value ? "1" : "0";
            else
                row[valueField] = Convert.ToString(value, CultureInfo.InvariantCulture);
            table.Rows.Add(row);
        }

        private string keyField;
        private string valueField;
        private string tableName;
    }
}
