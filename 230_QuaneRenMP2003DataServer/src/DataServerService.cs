using System;
using System.Collections;
using System.ServiceProcess;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.MPSyncManager;

namespace QuaneRen.MP2003.DataServer
{
	/// <summary>
	/// Служба сервера данных: запускает менеджер синхронизации (SyncManager) с параметрами из
	/// DataServer.xml - сервер синхронизации всегда, памп из базы бэк-офиса, если в файле задан
	/// файл маски (MaskFileName), цикл заявок SAM, если задан его период (SAMRequestDataProcessPeriod).
	/// Ключи базы данных сервера (dbType, srvLocation, dbName, login, psw) читает сам
	/// MPBaseMediator из того же файла.
	/// </summary>
	public class DataServerService : ServiceBase
	{
		public const string SettingsFileName = "DataServer.xml";
		/// <summary>Префикс ключей базы бэк-офиса, из которой памп принимает данные (PumpdbType ...)</summary>
		public const string PumpDbPrefix = "Pump";

		private SyncManager syncManager;

		public DataServerService()
		{
			ServiceName = "QuaneRen.MP2003.DataServer";
		}

		protected override void OnStart(string[] args)
		{
			FileSettings.Init(SettingsFileName);
			syncManager = new SyncManager();
			// Incremental: the server, suspended while the pump writes new data, resumes at the pump's cycle end.
			syncManager.Start(GetSyncParam(), GetPumpParam(), null, null, GetSAMRequestParam(),
				SyncStartType.sstIncremental);
		}

		protected override void OnStop()
		{
			if (syncManager != null)
				syncManager.Stop();
		}

		/// <summary>
		/// Параметры сервера синхронизации (MPDataSync) и расписания клиентов.
		/// </summary>
		public static Hashtable GetSyncParam()
		{
			Hashtable param = new Hashtable();
			param[DBConst.SyncPort] = FileSettings.GetInt(DBConst.SyncPort);
			param[DBConst.SyncChannelType] = ChannelType.Tcp;
			param[DBConst.SyncMaxConn] = FileSettings.GetInt(DBConst.SyncMaxConn, 10);
			param[DBConst.SyncUseStat] = GetBool(DBConst.SyncUseStat, true);
			param[SyncCommands.BlockClientsList] = new ArrayList();
			param[DBConst.ClientsSyncType] = ClientsSyncType.cstAutomatic;
			param[DBConst.SyncSchedule] = FileSettings.GetString(DBConst.SyncSchedule, "");
			param[DBConst.SyncScheduleClients] = new ArrayList();
			param[DBConst.SyncPeriod] = FileSettings.GetInt(DBConst.SyncPeriod, 0);
			param[DBConst.SyncUsePeriod] = GetBool(DBConst.SyncUsePeriod, false);
			return param;
		}

		/// <summary>
		/// Параметры пампа (MPDataPump): база бэк-офиса - ключи DBConst с префиксом Pump
		/// (PumpdbType, PumpsrvLocation, PumpdbName, Pumplogin, Pumppsw), маска - MaskFileName.
		/// Без MaskFileName памп не запускается (null).
		/// </summary>
		public static Hashtable GetPumpParam()
		{
			if (!FileSettings.IsParameterExist(DBConst.MaskFileName))
				return null;

			Hashtable param = new Hashtable();
			string[] dbKeys = { DBConst.dbType, DBConst.srvLocation, DBConst.dbName, DBConst.login, DBConst.psw };
			foreach (string key in dbKeys)
			{
				if (FileSettings.IsParameterExist(PumpDbPrefix + key))
					param[key] = FileSettings.GetString(PumpDbPrefix + key);
			}
			param[DBConst.MaskFileName] = FileSettings.GetString(DBConst.MaskFileName);
			param[DBConst.PumpUpdateType] = (PumpUpdateType)FileSettings.GetInt(DBConst.PumpUpdateType, (int)PumpUpdateType.NewRecords);
			param[DBConst.PumpExportType] = (PumpExportType)FileSettings.GetInt(DBConst.PumpExportType, (int)PumpExportType.Stream);
			param[DBConst.PumpPingTime] = FileSettings.GetInt(DBConst.PumpPingTime, 60000);
			param[DBConst.PumpErrorTime] = FileSettings.GetInt(DBConst.PumpErrorTime, 60000);
			param[DBConst.PacketSize] = FileSettings.GetInt(DBConst.PacketSize, 1000);
			param[DBConst.PumpPacketsInterval] = FileSettings.GetInt(DBConst.PumpPacketsInterval, 0);
			param[DBConst.PumpDirMaxPackets] = FileSettings.GetInt(DBConst.PumpDirMaxPackets, 0);
			param[DBConst.SalesArea] = FileSettings.GetString(DBConst.SalesArea, "");
			param[DBConst.RoleType] = RoleType.Terminal;
			param[DBConst.PumpSendOnlySales] = false;
			param[DBConst.UseSAreaMgr] = false;
			param[DBConst.UseLoyaltyIntegration] = false;
			param[DBConst.PumpChannelType] = ChannelType.Tcp;
			param[DBConst.NotifyPort] = FileSettings.GetInt(DBConst.NotifyPort, 0);
			return param;
		}

		/// <summary>
		/// Параметры цикла заявок SAM: период (мс) и размер пакета. Без периода цикл не запускается (null).
		/// </summary>
		public static Hashtable GetSAMRequestParam()
		{
			if (!FileSettings.IsParameterExist(DBConst.SAMRequestDataProcessPeriod))
				return null;

			Hashtable param = new Hashtable();
			param[DBConst.SAMRequestDataProcessPeriod] = FileSettings.GetInt(DBConst.SAMRequestDataProcessPeriod);
			param[DBConst.PacketSize] = FileSettings.GetInt(DBConst.PacketSize, 1000);
			return param;
		}

		private static bool GetBool(string name, bool defaultValue)
		{
			string value = FileSettings.GetString(name, defaultValue ? "1" : "0");
			return value == "1" || string.Compare(value, bool.TrueString, true) == 0;
		}
	}
}
