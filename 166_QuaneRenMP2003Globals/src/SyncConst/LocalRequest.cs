/*
 * Holds the LOCALREQUEST table name and its column names as string constants in the partial
 * SyncConst class.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOCALREQUEST: имя таблицы и имена её полей.
		/// </summary>
		public static class LocalRequest
		{
			public const string TableName = "LOCALREQUEST";
			public const string ItemsCount = "ITEMSCOUNT";
			public const string RequestID = "REQUESTID";
			public const string RequestTime = "REQUESTTIME";
			public const string RequestType = "REQUESTTYPE";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string TargetSystem = "TARGETSYSTEM";
		}
	}
}
