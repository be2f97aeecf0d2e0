/*
 * Maps database and log-cleanup settings between DbSettings and a key/value DataTable. GetSettings
 * takes the connection parameters from the settings file via DbParamLoader, not from the table,
 * and fills the journal lifetime and the cleanup scheduler from table rows, keeping defaults for
 * missing keys. GetSettingsTable writes only the table-backed values back, so DbParam never
 * appears in the table.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    internal class DbSettingsMapper
    {
        public DbSettingsMapper()
        {
        }

        public DbSettings GetSettings(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            DbSettings result = new DbSettings();

            result.DbParam = DbParamLoader.Load();
            DataRow row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.LogDays);
            if (row != null)
            {
                result.JournalRecordsLifePeriod = MappersHelper.GetIntegerValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.ClearLogDayStartFrom);
            if (row != null)
            {
                String logStr = MappersHelper.GetStringValue(row);
                // Dates and times are kept as strings in the table and parsed here with LogToDate;
                // GetSettingsTable writes them with ToLogDate.
                result.SchedulerParam.DayStartFrom = DateTimeHelper.LogToDate(logStr);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.ClearLogStartAtTime);
            if (row != null)
            {
                String logStr = MappersHelper.GetStringValue(row);
                result.SchedulerParam.StartAtTime = DateTimeHelper.LogToDate(logStr);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.ClearLogStartAtDay);
            if (row != null)
            {
                // StartAtDay and PeriodVal are read as bytes, matching the byte-sized scheduler
                // fields they fill.
                result.SchedulerParam.StartAtDay = MappersHelper.GetByteValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.ClearLogPeriodVal);
            if (row != null)
            {
                result.SchedulerParam.PeriodVal = MappersHelper.GetByteValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.ClearLogPeriodType);
            if (row != null)
            {
                // The stored integer is cast straight to PeriodType; C# allows any integer in this
                // cast, so a value with no matching member is kept as is.
                result.SchedulerParam.PeriodTp = (PeriodType)MappersHelper.GetIntegerValue(row);
            }

            return result;
        }

        public DataTable GetSettingsTable(DbSettings settings)
        {
            if (settings == null)
            {
                // Throws ArgumentNullException for a null settings object before any table is
                // created.
                throw new ArgumentNullException("dbSettings");
            }

            DataTable result = MappersHelper.CreateSettingsTable();

            MappersHelper.AddRow(SyncConst.TSServerCfg.LogDays, settings.JournalRecordsLifePeriod, result);

            String dayStrVal = DateTimeHelper.ToLogDate(settings.SchedulerParam.DayStartFrom);
            MappersHelper.AddRow(SyncConst.TSServerCfg.ClearLogDayStartFrom, dayStrVal, result);

            String timeStrVal = DateTimeHelper.ToLogDate(settings.SchedulerParam.StartAtTime);
            MappersHelper.AddRow(SyncConst.TSServerCfg.ClearLogStartAtTime, timeStrVal, result);

            MappersHelper.AddRow(SyncConst.TSServerCfg.ClearLogStartAtDay, settings.SchedulerParam.StartAtDay, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.ClearLogPeriodVal, settings.SchedulerParam.PeriodVal, result);
            // The period type is written as its integer value, the form GetSettings casts back.
            MappersHelper.AddRow(SyncConst.TSServerCfg.ClearLogPeriodType, (int)settings.SchedulerParam.PeriodTp, result);

            return result;
        }
    }
}
