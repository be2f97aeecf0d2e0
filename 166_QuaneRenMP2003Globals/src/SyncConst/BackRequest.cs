/*
 * Adds to the partial SyncConst class the BACKREQUEST table name and its column names, each as a
 * string constant equal to the upper-case database name.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BACKREQUEST: имя таблицы и имена её полей.
		/// </summary>
		public static class BackRequest
		{
			/// <summary>
			/// These are const, so other assemblies copy the values at build time and see a changed
			/// value only after they are rebuilt.
			/// </summary>
			public const string TableName = "BACKREQUEST";
			public const string ItemsCount = "ITEMSCOUNT";
			public const string RequestID = "REQUESTID";
			public const string RequestTime = "REQUESTTIME";
			public const string RequestType = "REQUESTTYPE";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
