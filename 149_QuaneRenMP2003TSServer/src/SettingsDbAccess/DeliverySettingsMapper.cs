/*
 * Maps the data-delivery settings (whether delivery runs, the server address and the selected
 * profile id) between DeliverySettings and a key/value DataTable. Reading needs the user-profile
 * collection, which is handed to the DeliverySettings constructor; writing stores only the three
 * keyed values, not the profiles.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    internal class DeliverySettingsMapper
    {
        public DeliverySettingsMapper()
        {
        }

        /// <summary>
        /// Both arguments are required; a key without a row leaves the value DeliverySettings was
        /// constructed with.
        /// </summary>
        public DeliverySettings GetSettings(DataTable table, ICollection<UserProfile> profiles)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (profiles == null)
            {
                throw new ArgumentNullException("profiles");
            }

            DeliverySettings result = new DeliverySettings(profiles);

            DataRow row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.UseDataPump);
            if (row != null)
            {
                result.RunDelivery = MappersHelper.GetBooleanValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.PumpDSLocation);
            if (row != null)
            {
                result.ServerAddress = MappersHelper.GetStringValue(row);
            }

            row = MappersHelper.GetSettingRow(table, SyncConst.TSServerCfg.DataPumpProfileID);
            if (row != null)
            {
                // The profile id is taken as stored; it is not checked against the profiles
                // collection here.
                result.CurrentProfileId = MappersHelper.GetIntegerValue(row);
            }

            return result;
        }

        public DataTable GetSettingsTable(DeliverySettings settings)
        {
            if (settings == null)
            {
                // Throws ArgumentNullException for a null settings object before any table is
                // created.
                throw new ArgumentNullException("settings");
            }

            DataTable result = MappersHelper.CreateSettingsTable();

            MappersHelper.AddRow(SyncConst.TSServerCfg.UseDataPump, settings.RunDelivery, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.PumpDSLocation, settings.ServerAddress, result);
            MappersHelper.AddRow(SyncConst.TSServerCfg.DataPumpProfileID, settings.CurrentProfileId, result);

            return result;
        }
    }
}
