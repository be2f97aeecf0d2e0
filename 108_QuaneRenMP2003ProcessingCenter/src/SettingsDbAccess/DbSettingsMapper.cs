/*
 * Converts between the key/value settings table and a DbSettings object, in both directions.
 * GetSettings looks up each known key and overwrites a property only when that key's row exists,
 * so a missing key keeps whatever DbSettings starts with. A value that cannot be converted raises
 * MappingConvertException carrying the offending key. GetSettingsTable writes every property back
 * as one string-valued row per key in a new table with the same schema. The main DB connection
 * parameters come from DbParamLoader rather than from the table.
 */
using System;
using System.Data;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// Db Settings mapper.
	/// </summary>
	internal class DbSettingsMapper
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DbSettingsMapper"/> class.
		/// </summary>
		public DbSettingsMapper()
		{ 
		}

		/// <summary>
		/// Builds DbSettings object from provided data.
		/// </summary>
		/// <param name="table">Data.</param>
		/// <returns>New <see cref="DbSettings"/> instance.</returns>
		/// <exception cref="ArgumentNullException">Parameter <paramref name="table"/> is null.</exception>
		public DbSettings GetSettings(DataTable table)
		{ 
			if (table == null)
			{ 
				throw new ArgumentNullException("table");
			}

			DbSettings settings = new DbSettings();
			
			// DbParam is read through DbParamLoader, not from the table, so it is filled even when
			// the table has no rows.
			settings.DbParam = DbParamLoader.Load();

			DataRow row;
			// GetSettingRow returns the first row whose Key equals the constant, or null when
			// there is none; null leaves the current value untouched.
			row = MappersHelper.GetSettingRow(table, PCServerCfg.LogDays);
			if (row != null)
			{ 
				settings.JournalRecordsLifePeriod = MappersHelper.GetIntegerValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.ClearLogDayStartFrom);
			if (row != null)
			{ 
				string logDate = MappersHelper.GetStringValue(row);
				// The stored text is turned into a date by LogToDate, and GetSettingsTable writes
				// it back with ToLogDate, so the two conversions have to stay matched for a round
				// trip.
				settings.SchedulerParam.DayStartFrom = DateTimeHelper.LogToDate(logDate);          
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.ClearLogStartAtTime);
			if (row != null)
			{
				string logDate = MappersHelper.GetStringValue(row);
				settings.SchedulerParam.StartAtTime = DateTimeHelper.LogToDate(logDate);          
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.ClearLogStartAtDay);
			if (row != null)
			{
				// Convert.ToByte only accepts 0 to 255, so a stored "300" fails and is rethrown as
				// MappingConvertException with this key.
				settings.SchedulerParam.StartAtDay = MappersHelper.GetByteValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.ClearLogPeriodVal);
			if (row != null)
			{
				settings.SchedulerParam.PeriodVal = MappersHelper.GetByteValue(row);
			}

			row = MappersHelper.GetSettingRow(table, PCServerCfg.ClearLogPeriodType);
			if (row != null)
			{
				// The integer is cast directly, and the cast does not check that the number names
				// a defined PeriodType member.
				settings.SchedulerParam.PeriodTp = (PeriodType)MappersHelper.GetIntegerValue(row);
			}
			
			row = MappersHelper.GetSettingRow(table, PCServerCfg.RootDBType);
			if (row != null)
			{
				settings.ArchiveDbParam.DBType = (DBType)MappersHelper.GetIntegerValue(row);
			}
			row = MappersHelper.GetSettingRow(table, PCServerCfg.RootDBName);
			if (row != null)
			{
				settings.ArchiveDbParam.DBName = MappersHelper.GetStringValue(row);
			}
			row = MappersHelper.GetSettingRow(table, PCServerCfg.RootDBLocation);
			if (row != null)
			{
				settings.ArchiveDbParam.ServerLocation = MappersHelper.GetStringValue(row);
			}
			row = MappersHelper.GetSettingRow(table, PCServerCfg.RootDBLogin);
			if (row != null)
			{
				settings.ArchiveDbParam.Login = MappersHelper.GetStringValue(row);
			}
			row = MappersHelper.GetSettingRow(table, PCServerCfg.RootDBPassword);
			if (row != null)
			{
				settings.ArchiveDbParam.Password = MappersHelper.GetStringValue(row);
			}
			row = MappersHelper.GetSettingRow(table, PCServerCfg.UseDBParamCompare);
			if (row != null)
			{
				// Only the text "1" or "0" is accepted here; anything else, including an empty
				// value, throws MappingConvertException.
				settings.UseDBParamCompare = MappersHelper.GetBooleanValue(row);
			}
			return settings;
		}

		/// <summary>
		/// Returns DataTable based on provided settings.
		/// </summary>
		/// <param name="settings">Settings.</param>
		/// <returns><see cref="DataTable"/> instance.</returns>		
		/// <exception cref="ArgumentNullException">Parameter <paramref name="settings"/> is null.</exception>
		public DataTable GetSettingsTable(DbSettings settings)
		{ 
			if (settings == null)
			{ 
				throw new ArgumentNullException("settings");
			}

			// Only the schema is cloned: an Int32 Key column and a String Value column, with no
			// rows.
			DataTable table = MappersHelper.CreateSettingsTable();

			MappersHelper.AddRow(PCServerCfg.LogDays, settings.JournalRecordsLifePeriod, table);

			string logDate = DateTimeHelper.ToLogDate(settings.SchedulerParam.DayStartFrom);
			MappersHelper.AddRow(PCServerCfg.ClearLogDayStartFrom, logDate, table);   

			logDate = DateTimeHelper.ToLogDate(settings.SchedulerParam.StartAtTime);
			MappersHelper.AddRow(PCServerCfg.ClearLogStartAtTime, logDate, table);   
	
			// The byte and int overloads store value.ToString(), so for example StartAtDay 7
			// becomes the text "7".
			MappersHelper.AddRow(PCServerCfg.ClearLogStartAtDay, settings.SchedulerParam.StartAtDay, table);
			MappersHelper.AddRow(PCServerCfg.ClearLogPeriodVal, settings.SchedulerParam.PeriodVal, table);
			MappersHelper.AddRow(PCServerCfg.ClearLogPeriodType, (int)settings.SchedulerParam.PeriodTp, table);
			MappersHelper.AddRow(PCServerCfg.RootDBType, (int)settings.ArchiveDbParam.DBType, table);
			// The string overload of AddRow throws ArgumentNullException on a null value, so
			// DBName, ServerLocation, Login and Password must all be non-null here.
			MappersHelper.AddRow(PCServerCfg.RootDBName, settings.ArchiveDbParam.DBName, table);
			MappersHelper.AddRow(PCServerCfg.RootDBLocation, settings.ArchiveDbParam.ServerLocation, table);
			MappersHelper.AddRow(PCServerCfg.RootDBLogin, settings.ArchiveDbParam.Login, table);
			MappersHelper.AddRow(PCServerCfg.RootDBPassword, settings.ArchiveDbParam.Password, table);
			// The boolean is stored as "1" or "0", the same strings GetBooleanValue expects when
			// reading.
			MappersHelper.AddRow(PCServerCfg.UseDBParamCompare, settings.UseDBParamCompare, table);

			return table;
		}
	}
}
