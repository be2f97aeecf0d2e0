/*
 * Holds the table name SYSLOG and its column names as string constants. Seq and SeqGen are
 * separate column names in the same table.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SYSLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class SysLog
		{
			public const string TableName = "SYSLOG";
			public const string CashierID = "CASHIERID";
			public const string EventCode = "EVENTCODE";
			public const string EventData = "EVENTDATA";
			public const string EventTime = "EVENTTIME";
			public const string SAreaID = "SAREAID";
			public const string Seq = "SEQ";
			public const string SeqGen = "SEQGEN";
			public const string SystemID = "SYSTEMID";
		}
	}
}
