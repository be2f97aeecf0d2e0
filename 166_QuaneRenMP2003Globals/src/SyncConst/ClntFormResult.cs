/*
 * Holds the CLNTFORMRESULT table name and its column names as string constants in SyncConst.
 * LocalClntFormResult repeats them and adds TARGETSYSTEM.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTFORMRESULT: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntFormResult
		{
			public const string TableName = "CLNTFORMRESULT";
			public const string ClntFormID = "CLNTFORMID";
			public const string ClntFormResultID = "CLNTFORMRESULTID";
			public const string ClntID = "CLNTID";
			public const string FillTime = "FILLTIME";
			public const string ItemsCount = "ITEMSCOUNT";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
