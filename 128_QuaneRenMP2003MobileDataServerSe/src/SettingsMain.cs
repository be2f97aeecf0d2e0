/*
 * Keeps the kiosk-terminal basket server settings in memory and moves them to and from the
 * key/value rows of MDSICHECKCFG under this service's own keys. The settings are port, cash
 * profile, kiosk driver, data server address and postpone prefix. Load reads the rows and applies
 * defaults for rows that are missing or empty. Save writes all five in one transaction.
 * KioskServer resolves and caches the configured kiosk driver, and GetDeviceSArea reads a kiosk's
 * area from MDSCLIENT. Every database call locks on the shared accessor. Call Load before reading
 * values; otherwise the field defaults apply.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.Kiosks;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Wrappers;

namespace QuaneRen.MP2003.MobileDataServer.Service.KioskTerm
{
	using SystemTables = QuaneRen.MP2003.Globals.SyncConst.MDSICheckCfg;

	/// <summary>
	/// Настройки сервера корзин сетевых киосков: порт, профиль кассы, драйвер киоск-сервера, адрес
	/// сервера данных для отложенных чеков и префикс штрихкода кассира (строки MDSICHECKCFG), и площадь
	/// получения киоска (MDSCLIENT: адрес киоска - MDSCLIENTID).
	/// </summary>
	internal class SettingsMain
	{
		// Ключи строк MDSICHECKCFG этого сервиса
		internal const string KioskTermServerPort = "KIOSKTERMSERVERPORT";
		internal const string KioskTermCashProfileID = "KIOSKTERMCASHPROFILEID";
		internal const string KioskTermKioskDriver = "KIOSKTERMKIOSKDRIVER";
		internal const string KioskTermDataServer = "KIOSKTERMDATASERVER";
		internal const string KioskTermPostponePrefix = "KIOSKTERMPOSTPONEPREFIX";

		/// <summary>
		/// Used when the port row is missing or empty.
		/// </summary>
		private const int DefaultServerPort = 9104;
		/// <summary>
		/// Applied whenever the prefix row is missing or empty.
		/// </summary>
		private const string DefaultPostponePrefix = "PP";

		/// <summary>
		/// Also the lock object for every database call in this class.
		/// </summary>
		private readonly IMPDataBase baseAccessor;
		private int serverPort = DefaultServerPort;
		private int? cashProfileID;
		private string kioskDriver = "";
		private string dataServerParam = "";
		private string postponeModePrefix = DefaultPostponePrefix;
		/// <summary>
		/// Cache for KioskServer. Load and the KioskDriver setter clear it so a new driver name is
		/// resolved again.
		/// </summary>
		private IKioskServer kioskServer;
		/// <summary>
		/// Reused by GetDeviceSArea, which resets its parameter under the accessor lock on each
		/// call.
		/// </summary>
		private readonly PrepQuery getSAreaByClientIdQuery = GetSAreaByClientIdQuery();

		public SettingsMain(IMPDataBase baseAccessor)
		{
			this.baseAccessor = baseAccessor;
		}

		public void Load()
		{
			DataTable dirSettings;
			lock (baseAccessor)
			{
				dirSettings = baseAccessor.GetDir(SystemTables.TableName);
			}

			string value = GetValue(dirSettings, KioskTermServerPort);
			// Non-numeric stored text makes Convert.ToInt32 throw FormatException out of Load. For
			// example, "9300" gives 9300 and a missing row gives 9104.
			serverPort = value == null ? DefaultServerPort : Convert.ToInt32(value, CultureInfo.InvariantCulture);

			value = GetValue(dirSettings, KioskTermCashProfileID);
			// An empty stored value, which is what Save writes for "no profile", reads back as
			// null.
			cashProfileID = value == null ? (int?)null : Convert.ToInt32(value, CultureInfo.InvariantCulture);

			kioskDriver = GetValue(dirSettings, KioskTermKioskDriver) ?? "";
			dataServerParam = GetValue(dirSettings, KioskTermDataServer) ?? "";
			// An empty prefix is stored as "" by Save, but GetValue treats "" as missing. So a
			// saved empty prefix reloads as "PP".
			postponeModePrefix = GetValue(dirSettings, KioskTermPostponePrefix) ?? DefaultPostponePrefix;
			kioskServer = null;
		}

		public void Save()
		{
			bool ownTransaction = false;
			lock (baseAccessor)
			{
				try
				{
					// Only a transaction opened here is committed or rolled back; an outer
					// transaction is left to its caller.
					if (!baseAccessor.InTransaction())
					{
						baseAccessor.BeginTransaction();
						ownTransaction = true;
					}

					// The table is re-read inside the transaction, so other keys' rows stay as
					// they are and only these five keys change.
					DataTable dirSettings = baseAccessor.GetDir(SystemTables.TableName);
					SetValue(dirSettings, KioskTermServerPort, serverPort.ToString(CultureInfo.InvariantCulture));
					SetValue(dirSettings, KioskTermCashProfileID,
						cashProfileID.HasValue ? cashProfileID.Value.ToString(CultureInfo.InvariantCulture) : "");
					SetValue(dirSettings, KioskTermKioskDriver, kioskDriver);
					SetValue(dirSettings, KioskTermDataServer, dataServerParam);
					SetValue(dirSettings, KioskTermPostponePrefix, postponeModePrefix);
					baseAccessor.UpdateDir(dirSettings);

					if (ownTransaction)
						baseAccessor.EndTransaction(true);
				}
				catch (Exception ex)
				{
					Log.Write(ex);
					if (ownTransaction)
						baseAccessor.EndTransaction(false);
					// The exception is rethrown after logging and any rollback, so callers see the
					// failure.
					throw;
				}
			}
		}

		private static void SetValue(DataTable dirSettings, string key, string value)
		{
			// DataRowCollection.Find requires the table to have a primary key on the key column. A
			// missing key gets a new row.
			DataRow row = dirSettings.Rows.Find(key);
			if (row == null)
			{
				row = dirSettings.NewRow();
				row[SystemTables.Key] = key;
				dirSettings.Rows.Add(row);
			}
			row[SystemTables.Value] = value;
		}

		// Значение строки по ключу; null, если строки нет или значение пустое
		private static string GetValue(DataTable dirSettings, string key)
		{
			DataRow row = dirSettings.Rows.Find(key);
			if (row == null || row[SystemTables.Value] is DBNull || row[SystemTables.Value].ToString().Length == 0)
				return null;
			return row[SystemTables.Value].ToString();
		}

		public int ServerPort
		{
			get { return serverPort; }
			set { serverPort = value; }
		}

		public int? CashProfileID
		{
			get { return cashProfileID; }
			set { cashProfileID = value; }
		}

		/// <summary>Адрес сервера данных (хост:порт), где хранятся отложенные чеки.</summary>
		public string DataServerParam
		{
			get { return dataServerParam; }
			// A null value becomes "", which Save stores and Load reads back as "".
			set { dataServerParam = value ?? ""; }
		}

		/// <summary>Префикс штрихкода кассира, открывающего корзину отложенного чека.</summary>
		public string PostponeModePrefix
		{
			get { return postponeModePrefix; }
			// A null value becomes "". After Save and Load, an empty prefix comes back as "PP".
			set { postponeModePrefix = value ?? ""; }
		}

		/// <summary>Имя драйвера киоск-сервера (DeviceType.Kiosk); пустое - первый найденный.</summary>
		public string KioskDriver
		{
			get { return kioskDriver; }
			set { kioskDriver = value ?? ""; kioskServer = null; }
		}

		/// <summary>
		/// Киоск-сервер по драйверу из настроек, один на настройки; драйвера нет - DeviceException.
		/// </summary>
		public IKioskServer KioskServer
		{
			get
			{
				// Resolution order: the named driver if one is set, else the first registered
				// kiosk driver. If none is found or it is not an IKioskServer, DeviceException is
				// thrown and nothing is cached.
				if (kioskServer == null)
				{
					IDevice driver = null;
					if (kioskDriver.Length != 0)
					{
						driver = DeviceInfo.GetDriver(DeviceType.Kiosk, kioskDriver);
					}
					else
					{
						IDevice[] drivers = DeviceInfo.GetDrivers(DeviceType.Kiosk);
						if (drivers.Length != 0)
							driver = drivers[0];
					}

					kioskServer = driver as IKioskServer;
					if (kioskServer == null)
						throw new DeviceException("Не найден драйвер киоск-сервера " + kioskDriver);
				}
				return kioskServer;
			}
		}

		/// <summary>
		/// Профиль кассы; null, если не выбран
		/// </summary>
		public CashProfileInfo ReceiptProfileInfo
		{
			get
			{
				if (!cashProfileID.HasValue)
					return null;
				// The profile is searched again on every access.
				return ReceiptProfileFactory.FindCashProfile(cashProfileID.Value);
			}
		}

		public List<CashProfileInfo> GetCashProfileList()
		{
			return ReceiptProfileFactory.LoadCashProfiles();
		}

		/// <summary>
		/// Площадь получения киоска по его идентификатору (MDSCLIENT); null, если киоска нет.
		/// </summary>
		public int? GetDeviceSArea(string clientId)
		{
			lock (baseAccessor)
			{
				// The id is upper-cased before binding, so lookups match only upper-case stored
				// ids. A null clientId throws.
				getSAreaByClientIdQuery.Parameters.SetValue(SyncConst.MDSClient.MDSClientID, clientId.ToUpper());
				object scalar = baseAccessor.GetScalar(getSAreaByClientIdQuery);
				// Both a missing client and a null area return null.
				return (scalar == null || scalar is DBNull) ? null : (int?)Convert.ToInt32(scalar);
			}
		}

		private static PrepQuery GetSAreaByClientIdQuery()
		{
			QueryParamCollection qp = new QueryParamCollection();
			// Produces "select <area column> from <table> where <id column>=<param prefix><id
			// column>".
			string query = string.Format("select {2} from {1} where {3}={0}{3}", QueryParam.ParamsPref,
				SyncConst.MDSClient.TableName, SyncConst.MDSClient.ClientSareaID, SyncConst.MDSClient.MDSClientID);
			qp.Add(new QueryParam(SyncConst.MDSClient.TableName, SyncConst.MDSClient.MDSClientID, SyncConst.MDSClient.MDSClientID));
			return new PrepQuery(query, qp);
		}
	}
}
