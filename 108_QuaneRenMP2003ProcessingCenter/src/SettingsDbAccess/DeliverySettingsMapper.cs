/*
 * Converts between the delivery-related keys of the settings table and a DeliverySettings object.
 * GetSettings takes a profile collection that the caller has already loaded and builds the object
 * from it. It then sets each scalar property only when that key's row is present. GetSettingsTable
 * emits one string-valued row per property. Profiles are not part of this table: SettingsLoader
 * saves the root profile separately through UserProfileMapper.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using static QuaneRen.MP2003.Globals.SyncConst;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// Delivery settings mapper.
	/// </summary>
	internal class DeliverySettingsMapper
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeliverySettingsMapper"/> class.
		/// </summary>
		public DeliverySettingsMapper()
		{
		}

		/// <summary>
		/// Returns new instance of <see cref="DeliverySettings"/> class that filled by provided data.
		/// </summary>
		/// <param name="table">Data table.</param>
		/// <param name="profiles">User profiles.</param>
		/// <returns>Instance of <see cref="DeliverySettings"/> class.</returns>
		/// <exception cref="ArgumentNullException">One of parameters is null.</exception>
		public DeliverySettings GetSettings(DataTable table, ICollection<UserProfile> profiles)
		{
			if (table == null)
			{
				throw new ArgumentNullException("table");
			}

			// Both arguments are checked before anything is built, so a null never reaches the
			// DeliverySettings constructor.
			if (profiles == null)
			{
				throw new ArgumentNullException("profiles");
			}

			// The profiles are fixed at construction. CurrentProfileId, set further down, is read
			// as a plain integer and is not checked against this collection here.
			DeliverySettings settings = new DeliverySettings(profiles);

			DataRow row;
			row = MappersHelper.GetSettingRow(table, PCServerCfg.UseDataPump);
			if (row != null)
			{ 
				// GetBooleanValue only accepts "1" or "0"; any other text throws
				// MappingConvertException.
				settings.RunDelivery = MappersHelper.GetBooleanValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.PumpDSLocation);
			if (row != null)
			{
				settings.ServerAddress = MappersHelper.GetStringValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.AccountServerLocation);
			if (row != null)
			{
				settings.AccountServerAddress = MappersHelper.GetStringValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.AccountServerSyncPeriod);
			if (row != null)
			{
				settings.AccountServerSynchronizationPeriod = MappersHelper.GetIntegerValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.AccountServerReplyTimeout);
			if (row != null)
			{
				settings.AccoutServerTimeout = MappersHelper.GetIntegerValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.AccountServerPacketMaxSize);
			if (row != null)
			{ 
				settings.AccountServerPacketsLimit = MappersHelper.GetIntegerValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.AccountSyncUseCompress);
			if (row != null)
			{
				// Unlike UseDataPump, this flag is read as an integer and compared with 1. A
				// stored "2" therefore gives false rather than an error, while non-numeric text
				// throws MappingConvertException.
				settings.UseAccountSynchronizationDataCompress = (MappersHelper.GetIntegerValue(row) == 1);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.DataPumpProfileID);
			if (row != null) 
			{
				settings.CurrentProfileId = MappersHelper.GetIntegerValue(row);
			}

			return settings;
		}

		/// <summary>
		/// Returns data based on provided settings.
		/// </summary>
		/// <param name="settings">Settings.</param>
		/// <returns>Returns <see cref="DataTable"/> instance based on provided settings.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="settings"/> is null.</exception>
		public DataTable GetSettingsTable(DeliverySettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			// This is a new empty table with the Key/Value schema, so the rows added below are the
			// only contents.
			DataTable table = MappersHelper.CreateSettingsTable();

			MappersHelper.AddRow(PCServerCfg.UseDataPump, settings.RunDelivery, table);
			// The string overload throws ArgumentNullException if ServerAddress or
			// AccountServerAddress is null.
			MappersHelper.AddRow(PCServerCfg.PumpDSLocation, settings.ServerAddress, table);
			MappersHelper.AddRow(PCServerCfg.AccountServerLocation, settings.AccountServerAddress, table);
			MappersHelper.AddRow(PCServerCfg.AccountServerSyncPeriod, settings.AccountServerSynchronizationPeriod, table);
			MappersHelper.AddRow(PCServerCfg.AccountServerReplyTimeout, settings.AccoutServerTimeout, table);
			MappersHelper.AddRow(PCServerCfg.AccountServerPacketMaxSize, settings.AccountServerPacketsLimit, table);
			// The flag goes through the int overload as 1 or 0 to match the integer read above.
			// The stored text is "1" or "0".
			MappersHelper.AddRow(PCServerCfg.AccountSyncUseCompress, settings.UseAccountSynchronizationDataCompress ? 1 : 0, table);
			MappersHelper.AddRow(PCServerCfg.DataPumpProfileID, settings.CurrentProfileId, table);

			return table;
		}
	}
}
