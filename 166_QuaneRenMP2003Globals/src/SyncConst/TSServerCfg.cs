namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSSERVERCFG: имя таблицы и имена её полей.
		/// </summary>
		public static class TSServerCfg
		{
			public const string TableName = "TSSERVERCFG";
			public const string AppName = "APPNAME";
			public const string CardCodeTimeout = "CARDCODETIMEOUT";
			public const string CashdeskProfileID = "CASHDESKPROFILEID";
			public const string ClearLogDayStartFrom = "CLEARLOGDAYSTARTFROM";
			public const string ClearLogPeriodType = "CLEARLOGPERIODTYPE";
			public const string ClearLogPeriodVal = "CLEARLOGPERIODVAL";
			public const string ClearLogStartAtDay = "CLEARLOGSTARTATDAY";
			public const string ClearLogStartAtTime = "CLEARLOGSTARTATTIME";
			public const string DataPumpProfileID = "DATAPUMPPROFILEID";
			public const string FileLogSize = "FILELOGSIZE";
			public const string Key = "KEY";
			public const string LogDays = "LOGDAYS";
			public const string PrinterPoolSize = "PRINTERPOOLSIZE";
			public const string PumpDSLocation = "PUMPDSLOCATION";
			public const string RequestPoolSize = "REQUESTPOOLSIZE";
			public const string RunOnStartup = "RUNONSTARTUP";
			public const string SystemID = "SYSTEMID";
			public const string U3DataBlockTime = "U3DATABLOCKTIME";
			public const string U3KeepAliveInterval = "U3KEEPALIVEINTERVAL";
			public const string U3PingTime = "U3PINGTIME";
			public const string U3Port = "U3PORT";
			public const string UseDataPump = "USEDATAPUMP";
			public const string Value = "VALUE";
			public const string WaitBeforeConnect = "WAITBEFORECONNECT";
			public const string WorkDayOpenTime = "WORKDAYOPENTIME";
		}
	}
}
