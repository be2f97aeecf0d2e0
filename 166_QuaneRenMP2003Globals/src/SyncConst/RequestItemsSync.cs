/*
 * Holds the column names of the request item sync table, which exists under two table names, one
 * per side: PCTableName and SAMTableName.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица REQUESTITEMSSYNC: имя таблицы и имена её полей.
		/// </summary>
		public static class RequestItemsSync
		{
			/// <summary>
			/// Both table names share the column constants below, so the same column names work
			/// against either table.
			/// </summary>
			public const string PCTableName = "PCREQUESTITEMSSYNC";
			public const string RequestID = "REQUESTID";
			public const string RequestKey = "REQUESTKEY";
			public const string RequestVal = "REQUESTVAL";
			public const string SAMTableName = "SAMREQUESTITEMSSYNC";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
