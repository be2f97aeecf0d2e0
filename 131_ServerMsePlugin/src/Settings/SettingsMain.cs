/*
 * Loads and saves the plugin's settings, which are kept as key/value rows in a settings directory
 * table reached through a database accessor supplied by the caller. Load reads each row by key and
 * falls back to a fixed default when the row or its value is missing. It also reads a second
 * config table to build DataServerAdress as "address:port". Save fetches the settings table, finds
 * or adds a row for each key, writes every property except DataServerAdress as a string, and
 * updates the table inside a transaction. Every accessor call is made while holding a lock on the
 * accessor instance.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace ServerMsePlugin.Settings
{
    /// <summary>
    /// Класс для работы настройками плагина
    /// </summary>
    public class SettingsMain
    {
        /// <summary>
        /// Serves both as the data source and as the lock object, so other code that locks the same
        /// instance is serialized with the reads and writes here.
        /// </summary>
        private readonly IMPDataBase _baseAccessor;

        /// <summary>
        /// Only stores the accessor; the properties keep their type defaults until Load runs.
        /// </summary>
        public SettingsMain(IMPDataBase baseAccessor)
        {
            this._baseAccessor = baseAccessor;
        }

        /// <summary>
        /// Any failure is logged and rethrown with its original stack, so callers still see it.
        /// Properties assigned before the failing step keep their new values, which leaves the
        /// object partly loaded.
        /// </summary>
        public void Load()
        {
            try
            {
                this.LoadSettings();
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                throw;
            }
        }

        public void Save()
        {
            // Records whether this call opened the transaction. If a caller's transaction is
            // already active, Save joins it, and committing or rolling back is left to that
            // caller.
            bool isTransact = false;

            lock (this._baseAccessor)
            {
                try
                {
                    if (!this._baseAccessor.InTransaction())
                    {
                        this._baseAccessor.BeginTransaction();
                        isTransact = true;
                    }

                    // SetSettings looks up each key before writing, so it works whether or not the
                    // returned table already holds rows for these keys.
                    var dirSettings = this._baseAccessor.GetDirSchema(SyncConst.MDSICheckCfg.TableName);
                    this.SetSettings(dirSettings);
                    this._baseAccessor.UpdateDir(dirSettings);

                    // Commits only a transaction that this call started.
                    if (isTransact)
                        this._baseAccessor.EndTransaction(true);
                }
                catch (Exception ex)
                {
                    // Rolls back only its own transaction and then rethrows, so a caller's outer
                    // transaction is left for that caller to decide.
                    Log.Write(ex);
                    if (isTransact)
                        this._baseAccessor.EndTransaction(false);
                    throw;
                }
            }
        }

        /// <summary>
        /// Not cached: every read asks the factory again. It returns null when no profile id is
        /// set.
        /// </summary>
        public CashProfileInfo ReceiptProfileInfo
        {
            get { return CashProfileId == null ? null : ReceiptProfileFactory.FindCashProfile(CashProfileId.Value); }
        }

        /// <summary>
        /// Null means no cash profile is chosen. It is stored as DBNull, and LoadSettings reads
        /// DBNull back as null.
        /// </summary>
        public int? CashProfileId { get; set; }

        public int ServerPort { get; set; }

        public string ServerAddress { get; set; }

        public int SareaId { get; set; }

        public int SystemId { get; set; }

        public int CashierId { get; set; }

        /// <summary>
        /// Holds "address:port" assembled by LoadSettings from the second config table. Save never
        /// writes it back.
        /// </summary>
        public string DataServerAdress { get; set; }

        /// <summary>
        /// Получить список кассовых профилей
        /// </summary>
        public List<CashProfileInfo> GetCashProfileList()
        {
            // Returns the factory's list directly, without filtering.
            return ReceiptProfileFactory.LoadCashProfiles();
        }

        /// <summary>
        /// The same pattern repeats for every key. The lock is held only around the GetDir call.
        /// Rows are looked up by primary key, and a missing row or a DBNull value leads to the
        /// default. A stored value that is not numeric makes Convert.ToInt32 throw, which Load logs
        /// and rethrows.
        /// </summary>
        private void LoadSettings()
        {
            DataTable dirSettings;
            lock (this._baseAccessor)
            {
                dirSettings = this._baseAccessor.GetDir(SyncConst.MDSICheckCfg.TableName);
            }
            // Rows.Find requires the returned table to have a primary key.
            var row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileId);
            // Starts as DBNull so that a missing row and a null column take the same path.
            var val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            // The only setting with no default: when absent it becomes null rather than a number.
            this.CashProfileId = val is DBNull ? (int?) null : Convert.ToInt32(val);

            // Чтение номера порта сервера
            row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileServerPortNumber);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            // Defaults to 16690 when absent.
            this.ServerPort = (val is DBNull) ? 16690 : Convert.ToInt32(val); // хардкод из-за техники фирмы Toshiba

            // Чтение адрес сервера
            row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileServerAddress);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            this.ServerAddress = (val is DBNull) ? "127.0.0.1" : Convert.ToString(val); // хардкод из-за техники фирмы Toshiba

            // Чтение торгового зала
            row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileSareaId);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            // Defaults to 1 when absent.
            this.SareaId = (val is DBNull) ? 1 : Convert.ToInt32(val); // хардкод из-за техники фирмы Toshiba

            // Чтение номера системы
            row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileSystemId);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            // Defaults to 1 when absent.
            this.SystemId = (val is DBNull) ? 1 : Convert.ToInt32(val); // хардкод из-за техники фирмы Toshiba

            // Чтение номера кассира
            row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileCashierId);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSICheckCfg.Value];
            // Defaults to 0 when absent.
            this.CashierId = (val is DBNull) ? 0 : Convert.ToInt32(val); // хардкод из-за техники фирмы Toshiba

            // Switches to a different table, whose value column is CfgValue instead of Value.
            lock (this._baseAccessor)
            {
                dirSettings = this._baseAccessor.GetDir(SyncConst.MDSCfg.TableName);
            }

            // Чтение адреса сервера данных
            row = dirSettings.Rows.Find(32);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSCfg.CfgValue];
            this.DataServerAdress = (val is DBNull) ? "127.0.0.1" : Convert.ToString(val);

            // Чтение номера порта сервера данных
            row = dirSettings.Rows.Find(33);
            val = DBNull.Value as object;
            if (row != null)
                val = row[SyncConst.MDSCfg.CfgValue];
            this.DataServerAdress += ":" + ((val is DBNull) ? "2003" : Convert.ToString(val));
        }

        /// <summary>
        /// For each key, an existing row is reused. Otherwise a new row is added with only its Key
        /// column set before the value is written. Integers are formatted with the invariant
        /// culture.
        /// </summary>
        private void SetSettings(DataTable dirSettings)
        {
            DataRow row;
            // Contains and then Find look up the key twice. Contains decides between reusing a row
            // and adding one, so a key is never added twice.
            if(dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileId))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileId);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileId;
                dirSettings.Rows.Add(row);
            }
            // A null id is written as DBNull, and LoadSettings turns that back into null.
            row[SyncConst.MDSICheckCfg.Value] = this.CashProfileId == null
                                                    ? DBNull.Value as object
                                                    : this.CashProfileId.Value.ToString(
                                                        System.Globalization.CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileServerPortNumber))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileServerPortNumber);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileServerPortNumber;
                dirSettings.Rows.Add(row);
            }
            row[SyncConst.MDSICheckCfg.Value] = this.ServerPort.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileServerAddress))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileServerAddress);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileServerAddress;
                dirSettings.Rows.Add(row);
            }
            // The address is stored as is, with no formatting.
            row[SyncConst.MDSICheckCfg.Value] = this.ServerAddress;

            if (dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileSareaId))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileSareaId);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileSareaId;
                dirSettings.Rows.Add(row);
            }
            row[SyncConst.MDSICheckCfg.Value] = this.SareaId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileSystemId))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileSystemId);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileSystemId;
                dirSettings.Rows.Add(row);
            }
            row[SyncConst.MDSICheckCfg.Value] = this.SystemId.ToString(System.Globalization.CultureInfo.InvariantCulture);

            if (dirSettings.Rows.Contains(SyncConst.MDSICheckCfg.MsePluginProfileCashierId))
                row = dirSettings.Rows.Find(SyncConst.MDSICheckCfg.MsePluginProfileCashierId);
            else
            {
                row = dirSettings.NewRow();
                row[SyncConst.MDSICheckCfg.Key] = SyncConst.MDSICheckCfg.MsePluginProfileCashierId;
                dirSettings.Rows.Add(row);
            }
            // CashierId is the last key written. DataServerAdress is never saved.
            row[SyncConst.MDSICheckCfg.Value] = this.CashierId.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
