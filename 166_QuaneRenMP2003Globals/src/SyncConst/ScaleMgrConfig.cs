/*
 * Holds the table name SCALEMGRCONFIG and the names of its columns as string constants. The class
 * has two kinds of names: general column names such as Key and Value, and many named settings that
 * cover archiving, mail, the data pump and scale sync. All of them are plain strings, so each one
 * is used by name wherever the table is read or written. Nothing here says how the settings are
 * stored or which ones are required.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEMGRCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleMgrConfig
		{
			public const string TableName = "SCALEMGRCONFIG";
			public const string AppName = "APPNAME";
			public const string ArcDayStartFrom = "ARCDAYSTARTFROM";
			public const string ArcLastOperTime = "ARCLASTOPERTIME";
			public const string ArcPeriodType = "ARCPERIODTYPE";
			public const string ArcPeriodVal = "ARCPERIODVAL";
			public const string ArcStartAtDay = "ARCSTARTATDAY";
			public const string ArcStartAtTime = "ARCSTARTATTIME";
			public const string ClearIgnoredDirs = "CLEARIGNOREDDIRS";
			public const string CollectScalesStat = "COLLECTSCALESSTAT";
			public const string DataPumpProfileID = "DATAPUMPPROFILEID";
			public const string EmailFrom = "EMAILFROM";
			public const string EmailMessageRepeatTime = "EMAILMESSAGEREPEATTIME";
			public const string EmailTo = "EMAILTO";
			public const string FileLogSize = "FILELOGSIZE";
			/// <summary>
			/// Key and Value are the only generic column names in this class; the other constants
			/// are named settings and read as separate columns.
			/// </summary>
			public const string Key = "KEY";
			/// <summary>
			/// Only the column name is stored here; the value itself lives in the table and is
			/// never kept in this class.
			/// </summary>
			public const string LockPassword = "LOCKPASSWORD";
			public const string LogDays = "LOGDAYS";
			public const string MaxDBConn = "MAXDBCONN";
			public const string PumpChannelType = "PUMPCHANNELTYPE";
			public const string PumpDBLogin = "PUMPDBLOGIN";
			public const string PumpDBName = "PUMPDBNAME";
			/// <summary>
			/// Only the column name; how the stored value is held depends on the code that writes
			/// the row.
			/// </summary>
			public const string PumpDBPsw = "PUMPDBPSW";
			public const string PumpDBServerLocation = "PUMPDBSERVERLOCATION";
			public const string PumpDirUpdateType = "PUMPDIRUPDATETYPE";
			public const string PumpDSLocation = "PUMPDSLOCATION";
			public const string PumpExportType = "PUMPEXPORTTYPE";
			public const string PumpMask = "PUMPMASK";
			public const string PumpSourceType = "PUMPSOURCETYPE";
			public const string RewriteScales = "REWRITESCALES";
			public const string ScaleColumnsParam = "SCALECOLUMNSPARAM";
			public const string ScaleHaltReloadCycles = "SCALEHALTRELOADCYCLES";
			public const string ScaleMailMessagePattern = "SCALEMAILMESSAGEPATTERN";
			public const string ScaleMailReceivers = "SCALEMAILRECEIVERS";
			public const string ScaleMailSender = "SCALEMAILSENDER";
			public const string ScaleMailSendPause = "SCALEMAILSENDPAUSE";
			public const string ScaleMailSendPeriod = "SCALEMAILSENDPERIOD";
			public const string ScaleMailSubject = "SCALEMAILSUBJECT";
			public const string ScaleSendType = "SCALESENDTYPE";
			public const string SendScaleMailMessage = "SENDSCALEMAILMESSAGE";
			public const string SmtpSrv = "SMTPSRV";
			/// <summary>
			/// Only the column name is shown; nothing here says how the stored value is read or
			/// decoded.
			/// </summary>
			public const string SyncFlags = "SYNCFLAGS";
			public const string SyncStartType = "SYNCSTARTTYPE";
			public const string SysID = "SYSID";
			public const string Value = "VALUE";
		}
	}
}
