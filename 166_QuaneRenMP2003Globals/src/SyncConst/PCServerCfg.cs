namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PCSERVERCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class PCServerCfg
		{
			public const string TableName = "PCSERVERCFG";
			public const string AccountDocClearStartTime = "ACCOUNTDOCCLEARSTARTTIME";
			public const string AccountDocSyncStorePeriod = "ACCOUNTDOCSYNCSTOREPERIOD";
			public const string AccountRootSyncMaxPacketsCount = "ACCOUNTROOTSYNCMAXPACKETSCOUNT";
			public const string AccountServerLocation = "ACCOUNTSERVERLOCATION";
			public const string AccountServerPacketMaxSize = "ACCOUNTSERVERPACKETMAXSIZE";
			public const string AccountServerReplyTimeout = "ACCOUNTSERVERREPLYTIMEOUT";
			public const string AccountServerSyncPeriod = "ACCOUNTSERVERSYNCPERIOD";
			public const string AccountSyncPoolSize = "ACCOUNTSYNCPOOLSIZE";
			public const string AccountSyncProcessPacketSize = "ACCOUNTSYNCPROCESSPACKETSIZE";
			public const string AccountSyncProcessPeriod = "ACCOUNTSYNCPROCESSPERIOD";
			public const string AccountSyncUseCompress = "ACCOUNTSYNCUSECOMPRESS";
			public const string AppName = "APPNAME";
			public const string ClearLogDayStartFrom = "CLEARLOGDAYSTARTFROM";
			public const string ClearLogPeriodType = "CLEARLOGPERIODTYPE";
			public const string ClearLogPeriodVal = "CLEARLOGPERIODVAL";
			public const string ClearLogStartAtDay = "CLEARLOGSTARTATDAY";
			public const string ClearLogStartAtTime = "CLEARLOGSTARTATTIME";
			public const string DataPumpProfileID = "DATAPUMPPROFILEID";
			public const string DateTimeClearAccountType3 = "DATETIMECLEARACCOUNTTYPE3";
			public const string DateTimeClearAccountType4 = "DATETIMECLEARACCOUNTTYPE4";
			public const string FileLogSize = "FILELOGSIZE";
			public const string IsRootPC = "ISROOTPC";
			public const string Key = "KEY";
			public const string LogDays = "LOGDAYS";
			public const string PCServicePoolSize = "PCSERVICEPOOLSIZE";
			public const string PCServicePort = "PCSERVICEPORT";
			public const string PumpDSLocation = "PUMPDSLOCATION";
			public const string RequestProcessDirMaxPackets = "REQUESTPROCESSDIRMAXPACKETS";
			public const string RequestProcessPacketSize = "REQUESTPROCESSPACKETSIZE";
			public const string RequestProcessPeriod = "REQUESTPROCESSPERIOD";
			public const string RootDBLocation = "ROOTDBLOCATION";
			public const string RootDBLogin = "ROOTDBLOGIN";
			public const string RootDBName = "ROOTDBNAME";
			public const string RootDBPassword = "ROOTDBPASSWORD";
			public const string RootDBType = "ROOTDBTYPE";
			public const string RootSyncThreadsCount = "ROOTSYNCTHREADSCOUNT";
			public const string RunOnStartup = "RUNONSTARTUP";
			public const string SystemID = "SYSTEMID";
			public const string UseDataPump = "USEDATAPUMP";
			public const string UseDBParamCompare = "USEDBPARAMCOMPARE";
			public const string Value = "VALUE";
			public const string WaitBeforeConnect = "WAITBEFORECONNECT";
		}
	}
}
