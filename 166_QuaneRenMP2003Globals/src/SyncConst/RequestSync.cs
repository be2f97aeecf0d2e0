/*
 * Holds the request sync column names, with two table names, PCTableName and SAMTableName, that
 * share one set of column constants.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица REQUESTSYNC: имя таблицы и имена её полей.
		/// </summary>
		public static class RequestSync
		{
			/// <summary>
			/// Stored in each request row; the name suggests it counts that request's rows in the
			/// item table.
			/// </summary>
			public const string ItemsCount = "ITEMSCOUNT";
			public const string PCTableName = "PCREQUESTSYNC";
			public const string RequestID = "REQUESTID";
			public const string RequestTime = "REQUESTTIME";
			public const string RequestType = "REQUESTTYPE";
			public const string SAMTableName = "SAMREQUESTSYNC";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
