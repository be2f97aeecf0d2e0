/*
 * Typed DataSet with two tables, one settings row and a list of device entries, whose typed row
 * classes read and write untyped columns by name. LoadSavedDataSet fills a fresh instance from the
 * XML file and gives null instead of throwing when the file is missing or unreadable. SaveDataSet
 * rewrites the file through a temporary file. Rows must be made with NewSettingsRow or
 * NewDevicesRow, which depend on the tables' GetRowType and NewRowFromBuilder overrides to produce
 * the typed classes.
 */
using System;
using System.Data;
using System.IO;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Proxy
{
    /// <summary>
    /// Сохраняемые настройки сервера доступа: строка настроек (Settings) и список устройств
    /// (Devices). Хранятся в XML-файле рядом с программой.
    /// </summary>
    [Serializable]
    internal sealed class ProxyServerSettingsDataSet : DataSet
    {
        /// <summary>
        /// Имя файла настроек
        /// </summary>
        internal const string FileName = "ProxyServerSettings.xml";

        private readonly SettingsDataTable settings;
        private readonly DevicesDataTable devices;

        /// <summary>
        /// Both tables are created here, so the Settings and Devices properties are never null, and
        /// ReadXml finds the tables named Settings and Devices ready to fill.
        /// </summary>
        internal ProxyServerSettingsDataSet()
        {
            DataSetName = "ProxyServerSettingsDataSet";
            settings = new SettingsDataTable();
            devices = new DevicesDataTable();
            Tables.Add(settings);
            Tables.Add(devices);
        }

        internal SettingsDataTable Settings
        {
            get { return settings; }
        }

        internal DevicesDataTable Devices
        {
            get { return devices; }
        }

        /// <summary>
        /// Полный путь файла настроек: рядом с программой
        /// </summary>
        internal static string FilePath
        {
            // BaseDirectory is the application's folder, not the current working directory, so the
            // path does not change with where the process was started.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
        }

        /// <summary>
        /// Загрузить сохранённые настройки; null, если файла нет или он не читается
        /// </summary>
        internal static ProxyServerSettingsDataSet LoadSavedDataSet()
        {
            if (!File.Exists(FilePath))
                return null;

            ProxyServerSettingsDataSet dataSet = new ProxyServerSettingsDataSet();
            try
            {
                // IgnoreSchema keeps the columns defined in code and loads only the data that fits
                // them, so a schema stored in the file cannot change column types.
                dataSet.ReadXml(FilePath, XmlReadMode.IgnoreSchema);
            }
            catch (Exception e)
            {
                // A read error is logged and then treated like a missing file, so callers get null
                // in both cases.
                Log.Write(e, null);
                return null;
            }
            return dataSet;
        }

        /// <summary>
        /// Сохранить настройки в файл (весь файл пишется заново)
        /// </summary>
        internal static void SaveDataSet(ProxyServerSettingsDataSet dataSet)
        {
            if (dataSet == null)
                throw new ArgumentNullException("dataSet");

            // Writing a side file first means a failed WriteXml leaves the existing settings file
            // as it was; only after the write succeeds is the old file deleted and the new one
            // moved into its place.
            string tempPath = FilePath + ".tmp";
            // The schema is written into the file, but LoadSavedDataSet ignores it when reading.
            dataSet.WriteXml(tempPath, XmlWriteMode.WriteSchema);
            if (File.Exists(FilePath))
                File.Delete(FilePath);
            File.Move(tempPath, FilePath);
        }

        #region Settings

        /// <summary>
        /// These column names and types set the row layout; the typed row properties below index by
        /// the same names, so renaming a column means changing both.
        /// </summary>
        internal sealed class SettingsDataTable : DataTable
        {
            internal SettingsDataTable() : base("Settings")
            {
                Columns.Add("AutoStart", typeof(bool));
                Columns.Add("LockPassword", typeof(string));
                Columns.Add("LogFileSize", typeof(byte));
                Columns.Add("MDSIPAddress", typeof(string));
                Columns.Add("MDSIPPort", typeof(int));
            }

            internal SettingsRow NewSettingsRow()
            {
                return (SettingsRow)NewRow();
            }

            internal void AddSettingsRow(SettingsRow row)
            {
                Rows.Add(row);
            }

            /// <summary>
            /// These two overrides make NewRow and ReadXml create SettingsRow objects, which is
            /// what lets NewSettingsRow cast without failing.
            /// </summary>
            protected override Type GetRowType()
            {
                return typeof(SettingsRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SettingsRow(builder);
            }
        }

        internal sealed class SettingsRow : DataRow
        {
            internal SettingsRow(DataRowBuilder builder) : base(builder)
            {
            }

            internal bool AutoStart
            {
                // Reading requires the column to hold a value: a DBNull cell makes this cast throw
                // InvalidCastException, unlike LockPassword below.
                get { return (bool)this["AutoStart"]; }
                set { this["AutoStart"] = value; }
            }

            internal string LockPassword
            {
                // The as-cast turns a DBNull cell into null and ?? turns that into an empty
                // string, so among these properties only this getter never throws on a missing
                // value.
                get { return this["LockPassword"] as string ?? string.Empty; }
                set { this["LockPassword"] = value; }
            }

            internal byte LogFileSize
            {
                get { return (byte)this["LogFileSize"]; }
                set { this["LogFileSize"] = value; }
            }

            internal string MDSIPAddress
            {
                get { return (string)this["MDSIPAddress"]; }
                set { this["MDSIPAddress"] = value; }
            }

            internal int MDSIPPort
            {
                get { return (int)this["MDSIPPort"]; }
                set { this["MDSIPPort"] = value; }
            }
        }

        #endregion

        #region Devices

        /// <summary>
        /// Each row is one device entry; no key column is defined, so the table does not reject
        /// duplicate rows.
        /// </summary>
        internal sealed class DevicesDataTable : DataTable
        {
            internal DevicesDataTable() : base("Devices")
            {
                Columns.Add("DeviceType", typeof(string));
                Columns.Add("ParameterString", typeof(string));
                Columns.Add("IPPort", typeof(int));
                Columns.Add("IsBlocked", typeof(bool));
            }

            internal DevicesRow NewDevicesRow()
            {
                return (DevicesRow)NewRow();
            }

            internal void AddDevicesRow(DevicesRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(DevicesRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DevicesRow(builder);
            }
        }

        internal sealed class DevicesRow : DataRow
        {
            internal DevicesRow(DataRowBuilder builder) : base(builder)
            {
            }

            internal string DeviceType
            {
                get { return (string)this["DeviceType"]; }
                set { this["DeviceType"] = value; }
            }

            internal string ParameterString
            {
                get { return (string)this["ParameterString"]; }
                set { this["ParameterString"] = value; }
            }

            internal int IPPort
            {
                get { return (int)this["IPPort"]; }
                set { this["IPPort"] = value; }
            }

            internal bool IsBlocked
            {
                get { return (bool)this["IsBlocked"]; }
                set { this["IsBlocked"] = value; }
            }
        }

        #endregion
    }
}
