/*
 * Gives the SAMCLNTFORMRESULTITEMS table name and its column names as string constants inside the
 * partial SyncConst class.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAMCLNTFORMRESULTITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class SAMClntFormResultItems
		{
			public const string TableName = "SAMCLNTFORMRESULTITEMS";
			public const string ClntFormItemID = "CLNTFORMITEMID";
			public const string ClntFormItemVal = "CLNTFORMITEMVAL";
			public const string ClntFormResultID = "CLNTFORMRESULTID";
			public const string SAreaID = "SAREAID";
			/// <summary>
			/// SYSTEMID appears together with SAREAID in ImportRequestLog, LocalRequestItems and
			/// SalesExt as well.
			/// </summary>
			public const string SystemID = "SYSTEMID";
		}
	}
}
