/*
 * Loads and saves the service settings from two stores. Database parameters and the startup pause
 * go to the program's settings file through FileSettings; all other values are name/value rows of
 * SAMSERVICECFG, read and written through an IMPDataBase. LoadSettings starts from a default
 * SettingsContainer, overwrites each value only when its row exists and parses, reads the base
 * version, and then adds the file values. SaveSettings builds a DataTable of all rows and writes
 * it in one transaction. SetDbParameters switches the database parameters and puts the old ones
 * back if settings cannot be read with the new ones.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.Settings;

namespace QuaneRen.MP2003.SAMRequestService.SettingsDbAccess
{
	/// <summary>
	/// Настройки службы заявок: параметры базы и пауза при старте — в файле настроек
	/// программы (SAMRequestService.xml), остальное — в таблице SAMSERVICECFG базы
	/// (строка на параметр; параметра нет — значение по умолчанию SettingsContainer).
	/// </summary>
	public class SettingsLoader
	{
		public const string TableName = "SAMSERVICECFG";
		public const string ParamName = "PARAMNAME";
		public const string ParamValue = "PARAMVALUE";

		private const string StartupDbTimeoutName = "dbTimeout";

		private IMPDataBase dataBase;

		public SettingsLoader()
		{
			dataBase = new MPBaseMediator();
		}

		public SettingsContainer LoadSettings()
		{
			SettingsContainer container = new SettingsContainer();
			try
			{
				dataBase.Open((Hashtable)null, false, false);
				// Names match ignoring case, and a later row with the same name overwrites an
				// earlier one. A NULL value is stored as null, so the Get helpers fall back to the
				// default.
				Hashtable values = new Hashtable(StringComparer.OrdinalIgnoreCase);
				foreach (DataRow row in dataBase.GetDir(TableName).Rows)
				{
					values[row[ParamName].ToString().Trim()] = row[ParamValue] == DBNull.Value ? null : row[ParamValue].ToString();
				}

				container.SystemId = GetInt(values, "SystemId", container.SystemId);
				container.SystemName = GetString(values, "SystemName", container.SystemName);
				// Booleans are stored as integers, and any value above zero means true: "2" is
				// true, while "0" or "-1" is false.
				container.RunOnStartup = GetInt(values, "RunOnStartup", container.RunOnStartup ? 1 : 0) > 0;
				container.JournalRecordsLifePeriod = GetInt(values, "JournalRecordsLifePeriod", container.JournalRecordsLifePeriod);
				container.NeedToUpdateByRegisterAndTaxNumber = GetInt(values, "NeedToUpdateByRegisterAndTaxNumber", container.NeedToUpdateByRegisterAndTaxNumber ? 1 : 0) > 0;
				container.DefaultCompanyGroupId = GetInt(values, "DefaultCompanyGroupId", container.DefaultCompanyGroupId);
				container.UseDbErrorCount = GetInt(values, "UseDbErrorCount", container.UseDbErrorCount ? 1 : 0) > 0;
				container.AllowableDbErrorCount = GetInt(values, "AllowableDbErrorCount", container.AllowableDbErrorCount);
				container.PacketRecordsMaxCount = GetInt(values, "PacketRecordsMaxCount", container.PacketRecordsMaxCount);
				container.DbErrorTimeout = GetInt(values, "DbErrorTimeout", container.DbErrorTimeout);
				container.InterationTimeout = GetInt(values, "InterationTimeout", container.InterationTimeout);

				// Read while the connection is still open. If any database step throws, Close
				// still runs, but the file-based values below are never loaded.
				container.DbVersion = DBUpdater.GetBaseVersion(dataBase).ToString();

				ScheduleParam schedule = container.SchedulerParam;
				schedule.DayStartFrom = GetDate(values, "SchedulerDayStartFrom", schedule.DayStartFrom);
				schedule.StartAtTime = GetDate(values, "SchedulerStartAtTime", schedule.StartAtTime);
				// The int is cast to byte, which in the default unchecked context keeps only the
				// low byte; for example, 300 becomes 44.
				schedule.StartAtDay = (byte)GetInt(values, "SchedulerStartAtDay", schedule.StartAtDay);
				schedule.PeriodVal = (byte)GetInt(values, "SchedulerPeriodVal", schedule.PeriodVal);
				// Any integer is cast to PeriodType, even one that matches no named member.
				schedule.PeriodTp = (PeriodType)GetInt(values, "SchedulerPeriodTp", (int)schedule.PeriodTp);
			}
			finally
			{
				dataBase.Close();
			}
			container.StartupDbTimeout = LoadStartupDbTimeout();
			container.DbParam = LoadDbParam();
			return container;
		}

		public void SaveSettings(SettingsContainer settingsContainer)
		{
			if (settingsContainer == null)
				throw new ArgumentNullException("settingsContainer");

			// The primary key on the name column makes adding the same name twice throw a
			// ConstraintException.
			DataTable table = new DataTable(TableName);
			table.Columns.Add(ParamName, typeof(string));
			table.Columns.Add(ParamValue, typeof(string));
			table.PrimaryKey = new DataColumn[] { table.Columns[ParamName] };
			Add(table, "SystemId", settingsContainer.SystemId);
			// Strings are stored as they are; integers go through Add, which formats them with the
			// invariant culture that GetInt parses with.
			table.Rows.Add("SystemName", settingsContainer.SystemName);
			Add(table, "RunOnStartup", settingsContainer.RunOnStartup ? 1 : 0);
			Add(table, "JournalRecordsLifePeriod", settingsContainer.JournalRecordsLifePeriod);
			Add(table, "NeedToUpdateByRegisterAndTaxNumber", settingsContainer.NeedToUpdateByRegisterAndTaxNumber ? 1 : 0);
			Add(table, "DefaultCompanyGroupId", settingsContainer.DefaultCompanyGroupId);
			Add(table, "UseDbErrorCount", settingsContainer.UseDbErrorCount ? 1 : 0);
			Add(table, "AllowableDbErrorCount", settingsContainer.AllowableDbErrorCount);
			Add(table, "PacketRecordsMaxCount", settingsContainer.PacketRecordsMaxCount);
			Add(table, "DbErrorTimeout", settingsContainer.DbErrorTimeout);
			Add(table, "InterationTimeout", settingsContainer.InterationTimeout);
			ScheduleParam schedule = settingsContainer.SchedulerParam;
			// With a null schedule, its rows are left out of the table.
			if (schedule != null)
			{
				// Dates are written with ToLogDate, the counterpart of the LogToDate parsing that
				// GetDate uses.
				table.Rows.Add("SchedulerDayStartFrom", DateTimeHelper.ToLogDate(schedule.DayStartFrom));
				table.Rows.Add("SchedulerStartAtTime", DateTimeHelper.ToLogDate(schedule.StartAtTime));
				Add(table, "SchedulerStartAtDay", schedule.StartAtDay);
				Add(table, "SchedulerPeriodVal", schedule.PeriodVal);
				Add(table, "SchedulerPeriodTp", (int)schedule.PeriodTp);
			}

			try
			{
				dataBase.Open((Hashtable)null, false, false);
				dataBase.BeginTransaction();
				dataBase.UpdateDir(table);
				dataBase.EndTransaction(true);
			}
			finally
			{
				dataBase.Close();
			}
			// The startup pause is written to the file only after the database step completes, so
			// a database failure leaves the file unchanged.
			FileSettings.SetParameter(StartupDbTimeoutName, settingsContainer.StartupDbTimeout);
		}

		public DBParam LoadDbParam()
		{
			DBParam result = new DBParam();
			// Missing entries fall back to PostgreSQL on the local loopback address, with empty
			// name, login and password.
			result.DBType = ConnectionParametersHelper.GetDbTypeFromString(FileSettings.GetString(DBConst.dbType, DBType.PostgreSQL.ToString()));
			result.ServerLocation = FileSettings.GetString(DBConst.srvLocation, "127.0.0.1");
			result.DBName = FileSettings.GetString(DBConst.dbName, string.Empty);
			result.Login = FileSettings.GetString(DBConst.login, string.Empty);
			result.Password = FileSettings.GetString(DBConst.psw, string.Empty);
			return result;
		}

		/// <summary>
		/// Сохраняет параметры базы и читает настройки из новой базы; не удалось — возвращает
		/// прежние параметры.
		/// </summary>
		public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
		{
			if (dbParameter == null)
				throw new ArgumentNullException("dbParameter");
			// The current file values are kept so they can be written back if the new database
			// cannot be read.
			DBParam previous = LoadDbParam();
			SaveDbParam(dbParameter);
			container = null;
			try
			{
				// LoadSettings serves as the test of the new parameters. Any failure restores the
				// previous ones and is rethrown as InvalidOperationException with the original as
				// inner exception, leaving container null.
				container = LoadSettings();
			}
			catch (Exception e)
			{
				SaveDbParam(previous);
				throw new InvalidOperationException(e.Message, e);
			}
		}

		/// <summary>
		/// Пауза перед первым подключением к базе, мс.
		/// </summary>
		public int LoadStartupDbTimeout()
		{
			// A missing entry gives 0 ms.
			return FileSettings.GetInt(StartupDbTimeoutName, 0);
		}

		private static void SaveDbParam(DBParam dbParam)
		{
			FileSettings.SetParameter(DBConst.dbType, dbParam.DBType.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, dbParam.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, dbParam.DBName);
			FileSettings.SetParameter(DBConst.login, dbParam.Login);
			FileSettings.SetParameter(DBConst.psw, dbParam.Password, true);
		}

		private static void Add(DataTable table, string name, int value)
		{
			table.Rows.Add(name, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Returns the default for a missing name, a NULL value or text that is not an invariant
		/// integer. For example, " 15 " gives 15, while "15.0" gives the default.
		/// </summary>
		private static int GetInt(Hashtable values, string name, int defaultValue)
		{
			string value = values[name] as string;
			int result;
			if (value != null && int.TryParse(value.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
				return result;
			return defaultValue;
		}

		private static string GetString(Hashtable values, string name, string defaultValue)
		{
			// Unlike GetInt, the value is not trimmed, and an empty string is kept rather than
			// replaced by the default.
			string value = values[name] as string;
			return value != null ? value : defaultValue;
		}

		private static DateTime GetDate(Hashtable values, string name, DateTime defaultValue)
		{
			string value = values[name] as string;
			// The value is passed to the format check without trimming, unlike in GetInt.
			if (value != null && DateTimeHelper.IsFormatCorrect(value))
				return DateTimeHelper.LogToDate(value);
			return defaultValue;
		}
	}
}
