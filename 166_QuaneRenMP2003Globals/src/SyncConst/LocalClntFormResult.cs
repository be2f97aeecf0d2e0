/*
 * Holds the LOCALCLNTFORMRESULT table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOCALCLNTFORMRESULT: имя таблицы и имена её полей.
		/// </summary>
		public static class LocalClntFormResult
		{
			public const string TableName = "LOCALCLNTFORMRESULT";
			public const string ClntFormID = "CLNTFORMID";
			public const string ClntFormResultID = "CLNTFORMRESULTID";
			public const string ClntID = "CLNTID";
			public const string FillTime = "FILLTIME";
			public const string ItemsCount = "ITEMSCOUNT";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			/// <summary>
			/// TARGETSYSTEM is the only column that ClntFormResult does not also list.
			/// </summary>
			public const string TargetSystem = "TARGETSYSTEM";
		}
	}
}
