/*
 * Maps common server settings between CommonSettings and key/value DataTables handled by
 * MappersHelper. GetSetttings looks up each known key in the settings table and leaves the
 * CommonSettings default for any key without a row; the area id comes from a separate
 * client-config table. GetSettingsTable writes the same keys back into a new table, except the
 * area id, which it does not write.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    internal sealed class CommonSettingsMapper
    {
        public CommonSettings GetSetttings(DataTable table, DataTable aAreaClientConfigTable)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            CommonSettings result = new CommonSettings();
            DataRow row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.AppName);
            if (row != null)
            {
                result.SystemName = MappersHelper.GetStringValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.SystemID);
            if (row != null)
            {
                result.SystemId = MappersHelper.GetIntegerValue(row);
            }

            // The filter compares the key column with the area-id key as a quoted string literal,
            // selecting the client-config rows for that key; only the first match is used.
            DataRow[] aAreaCfgRows = aAreaClientConfigTable.Select(String.Format("{0} = '{1}'", 
                SyncConst.SAreaClientConfig.Key, 
                SyncConst.SAreaClientConfig.SAreaID));

            if (aAreaCfgRows.Length > 0)
            {
                Int32 val = Convert.ToInt32(aAreaCfgRows[0][SyncConst.SAreaClientConfig.Value]);

                // Only a positive value replaces the default: a stored 7 sets SAreaId to 7, while
                // 0 or -3 leaves it unchanged.
                result.SAreaId = val > 0 ? val : result.SAreaId;
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.WaitBeforeConnect);
            if (row != null)
            {
                result.StartupDbTimeout = MappersHelper.GetIntegerValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.FileLogSize);
            if (row != null)
            {
                result.LogSize = MappersHelper.GetIntegerValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.RunOnStartup);
            if (row != null)
            {
                result.RunOnStartup = MappersHelper.GetBooleanValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.CashdeskProfileID);
            // A row whose value is DBNull is skipped, so an unset profile keeps the default
            // CashProfileId; the other keys have no such check.
            if (row != null && row[SyncConst.TSServerCfg.Value] != DBNull.Value)
            {
                result.CashProfileId = MappersHelper.GetIntegerValue(row);
            }

            return result;
        }

        public DataTable GetSettingsTable(CommonSettings commonSettings)
        {
            DataTable result = MappersHelper.CreateSettingsTable();

            MappersHelper.AddRow(SyncConst.TSServerCfg.AppName, commonSettings.SystemName, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.SystemID, commonSettings.SystemId, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.WaitBeforeConnect, commonSettings.StartupDbTimeout, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.FileLogSize, commonSettings.LogSize, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.RunOnStartup, commonSettings.RunOnStartup, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.CashdeskProfileID, commonSettings.CashProfileId, result);

            return result;
        }
    }
}
