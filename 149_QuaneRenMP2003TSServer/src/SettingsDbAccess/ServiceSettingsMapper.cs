/*
 * Maps the service section of the device configuration key/value table to a ServiceSettings object
 * and back, using MappersHelper for lookup, parsing and row building. Reading starts from a new
 * ServiceSettings and overwrites only the properties whose key has a row, so keys that are missing
 * keep whatever the object started with. Writing adds one row per property to a fresh clone of the
 * template table. The work-day open time is stored as text in the DateTimeHelper log-date form.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;


namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    internal sealed class ServiceSettingsMapper
    {
		/// <summary>
		/// A row that is present but holds an unparsable integer throws MappingConvertException
		/// with its key. The whole read then stops instead of skipping that setting.
		/// </summary>
		public ServiceSettings GetSetttings(DataTable table)
		{
            if(table == null)
                throw new ArgumentNullException("table");

			ServiceSettings serviceSettings = new ServiceSettings();

            DataRow row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.U3Port);
            if (row != null)
                serviceSettings.U3Port = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.U3PingTime);
            if (row != null)
                serviceSettings.U3PingPeriod = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.U3DataBlockTime);
            if (row != null)
                serviceSettings.U3PacketBlockingTime = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.RequestPoolSize);
            if (row != null)
                serviceSettings.RequestThreadsPoolSize = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.PrinterPoolSize);
            if (row != null)
                serviceSettings.PrinterThreadsPoolSize = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.CardCodeTimeout);
            if (row != null)
                serviceSettings.CardCodeTimeout = MappersHelper.GetIntegerValue(row);

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.WorkDayOpenTime);
            if (row != null)
            {
                // The open time is kept as a string and parsed by DateTimeHelper.LogToDate, the
                // counterpart of ToLogDate in GetSettingsTable.
                string stringValue = MappersHelper.GetStringValue(row);
                serviceSettings.WorkDayOpenTime = DateTimeHelper.LogToDate(stringValue);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.U3KeepAliveInterval);
            if (row != null)
                serviceSettings.U3KeepAliveInterval = MappersHelper.GetIntegerValue(row);

            return serviceSettings;
		}
		
        public DataTable GetSettingsTable(ServiceSettings serviceSettings)
		{
            if(serviceSettings == null)
                throw new ArgumentNullException("serviceSettings");

            // Every key is written, including keys that were absent when the settings were read. A
            // read-then-write round trip therefore produces all eight rows.
            DataTable table = MappersHelper.CreateSettingsTable();
            
            MappersHelper.AddRow(SyncConst.TSServerCfg.U3Port, serviceSettings.U3Port, table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.U3PingTime, serviceSettings.U3PingPeriod, table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.U3DataBlockTime, serviceSettings.U3PacketBlockingTime, table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.RequestPoolSize, serviceSettings.RequestThreadsPoolSize, table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.PrinterPoolSize, serviceSettings.PrinterThreadsPoolSize, table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.CardCodeTimeout, serviceSettings.CardCodeTimeout, table);
            // The open time is converted to its log-date text before it is stored, matching the
            // parse done in GetSetttings.
            MappersHelper.AddRow(SyncConst.TSServerCfg.WorkDayOpenTime, serviceSettings.WorkDayOpenTime.ToLogDate(), table);
            MappersHelper.AddRow(SyncConst.TSServerCfg.U3KeepAliveInterval, serviceSettings.U3KeepAliveInterval, table);

            return table;
		}
	}
}
