/*
 * Holds the table name TSTRANSLOG and its column names as string constants for code that reads or
 * writes these rows.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TSTRANSLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class TSTransLog
		{
			public const string TableName = "TSTRANSLOG";
			public const string ACode = "ACODE";
			public const string CardNumber = "CARDNUMBER";
			public const string Mfo = "MFO";
			public const string RCode = "RCODE";
			public const string TransID = "TRANSID";
			public const string TransInfo = "TRANSINFO";
			public const string TransLogID = "TRANSLOGID";
			public const string TransSum = "TRANSSUM";
			public const string TransType = "TRANSTYPE";
			public const string VirtualDeviceId = "VIRTUALDEVICEID";
		}
	}
}
