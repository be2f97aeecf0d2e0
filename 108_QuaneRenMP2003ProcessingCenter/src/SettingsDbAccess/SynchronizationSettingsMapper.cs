/*
 * Converts the processing center's synchronization settings between a key/value DataTable and a
 * SynchronizationSettings object, in both directions. GetSettings looks up each of twelve keys
 * from SyncConst.PCServerCfg through MappersHelper.GetSettingRow and copies a found value into the
 * matching property. GetSettingsTable builds a table with MappersHelper.CreateSettingsTable and
 * makes one AddRow call per property for the same twelve keys. The class has no fields, so its
 * methods share no state, and a round trip keeps values only while each key is paired with the
 * same property in both methods.
 */
using System;
using System.Data;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.Settings;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
    /// <summary>
    /// Реализует функции преобразования настроек системы из 
    /// <see cref="QuaneRen.MP2003.DS.TablesTost.TyypSynchronizationSettingsDataTable"/>
    /// в <see cref="SynchronizationSettings"/> и наоборот.
    /// </summary>
    class SynchronizationSettingsMapper
    {
        #region Constructors

        /// <summary>
        /// Инициализирует экземпляр класса.
        /// </summary>
        public SynchronizationSettingsMapper() { }

        #endregion

        #region Public methods

        /// <summary>
        /// Преобразует данные из таблицы в 
        /// <see cref="QuaneRen.MP2003.Globals.SyncConst.PCServerCfg"/> 
        /// в экземпляр класса <see cref="SynchronizationSettings"/>.
        /// </summary>
        /// <param name="table">Таблица с настройками.</param>
        /// <returns>
        /// Класс со считанными данными.
        /// </returns>
        public SynchronizationSettings GetSettings(DataTable table)
        {
            // Only the table is checked here. A missing key is not an error, because each lookup
            // below is guarded separately and absent settings are skipped one by one.
            if (table == null) throw new ArgumentNullException("table");

            // Properties whose key is absent from the table keep whatever value the
            // SynchronizationSettings constructor gives them, so a partial table yields a partly
            // default object.
            var settings = new SynchronizationSettings();

            // чтение настроек синхронизации
            var row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.PCServicePort);
            if (row != null)
                settings.Port = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.PCServicePoolSize);
            if (row != null)
                settings.ThreadPoolSize = MappersHelper.GetIntegerValue(row);

            // Keys and property names differ: RequestProcessPeriod fills
            // RequestProcessingFrequency, and RequestProcessPacketSize fills
            // RequestProcessingPacketRecordsLimit. GetSettingsTable must use the same pairs, or a
            // saved table reads back with values in the wrong properties.
            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.RequestProcessPeriod);
            if (row != null)
                settings.RequestProcessingFrequency =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.RequestProcessPacketSize);
            if (row != null)
                settings.RequestProcessingPacketRecordsLimit =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.RequestProcessDirMaxPackets);
            if (row != null)
                settings.RequestProcessingDirPacketLimit =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountSyncProcessPeriod);
            if (row != null)
                settings.AccountSynchronizationFrequency =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountSyncPoolSize);
            if (row != null)
                settings.AccountSynchronizationThreadPoolSize =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountSyncProcessPacketSize);
            if (row != null)
                settings.AccountSynchronizationPacketRecordsLimit =
                    MappersHelper.GetIntegerValue(row);

            // AccountDocSyncStorePeriod is read as a plain integer into a property named in days,
            // and no unit conversion happens here.
            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountDocSyncStorePeriod);
            if (row != null)
                settings.AccountSynchronizationDocumentLifeLimitDays =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountDocClearStartTime);
            if (row != null)
            {
                // This setting alone is read as a long, since it holds TimeSpan ticks of 100 ns
                // each. 3:00 is 3 × 36,000,000,000 = 108,000,000,000 ticks, far beyond
                // Int32.MaxValue (2,147,483,647 ticks, about 214.7 seconds), and new
                // TimeSpan(108000000000) gives back 03:00:00.
                long ticks = MappersHelper.GetLongValue(row);

                settings.AccountSynchronizationDocumentCleanerLaunchTime =
                    new TimeSpan(ticks);
            }

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.AccountRootSyncMaxPacketsCount);
            if (row != null)
                settings.AccountRootSyncMaxPacketsCount =
                    MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table,
                SyncConst.PCServerCfg.RootSyncThreadsCount);
            if (row != null)
                settings.RootSyncThreadsCount = MappersHelper.GetIntegerValue(row);

            // A new object is built on every call, with all twelve keys tried in turn.
            return settings;
        }
        
        /// <summary>
        /// Записывает локальные настройки системы в таблицу.
        /// </summary>
        /// <param name="settings">Записываемые настройки.</param>
        /// <returns>Таблица с настройками системы.</returns>
        public DataTable GetSettingsTable(SynchronizationSettings settings)
        {
            // создасть таблицу с нужной схемой
            var table = MappersHelper.CreateSettingsTable();

            // добавление настроек из контейнера в таблицу
            MappersHelper.AddRow(SyncConst.PCServerCfg.PCServicePort,
                settings.Port, table);

            // Rows go in the same order as GetSettings reads them, one AddRow call per property,
            // so every key is written even when its value is only the object's default.
            MappersHelper.AddRow(SyncConst.PCServerCfg.PCServicePoolSize,
                settings.ThreadPoolSize, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.RequestProcessPeriod,
                settings.RequestProcessingFrequency, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.RequestProcessPacketSize,
                settings.RequestProcessingPacketRecordsLimit, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.RequestProcessDirMaxPackets,
                settings.RequestProcessingDirPacketLimit, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountSyncProcessPeriod,
                settings.AccountSynchronizationFrequency, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountSyncPoolSize,
                settings.AccountSynchronizationThreadPoolSize, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountSyncProcessPacketSize,
                settings.AccountSynchronizationPacketRecordsLimit, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountDocSyncStorePeriod,
                settings.AccountSynchronizationDocumentLifeLimitDays, table);

            // The launch time is written as its Ticks count, a long, so that GetSettings can
            // rebuild the exact TimeSpan with new TimeSpan(ticks); for example, 03:00:00 is
            // written as 108,000,000,000.
            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountDocClearStartTime,
                settings.AccountSynchronizationDocumentCleanerLaunchTime.Ticks, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.AccountRootSyncMaxPacketsCount,
                settings.AccountRootSyncMaxPacketsCount, table);

            MappersHelper.AddRow(SyncConst.PCServerCfg.RootSyncThreadsCount,
                settings.RootSyncThreadsCount, table);

            // Twelve AddRow calls feed this table, matching the twelve lookups in GetSettings.
            return table;
        }

        #endregion
    }
}
