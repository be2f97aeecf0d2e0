/*
 * Gives the CLNTSYNCACTIVITY table name and its column names as constants nested in the partial
 * SyncConst class.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTSYNCACTIVITY: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntSyncActivity
		{
			public const string TableName = "CLNTSYNCACTIVITY";
			public const string Direction = "DIRECTION";
			public const string DirName = "DIRNAME";
			/// <summary>
			/// EventCode, EventTime, SAreaID and SystemID reuse exactly the column strings of
			/// ClientActivity.
			/// </summary>
			public const string EventCode = "EVENTCODE";
			public const string EventTime = "EVENTTIME";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
