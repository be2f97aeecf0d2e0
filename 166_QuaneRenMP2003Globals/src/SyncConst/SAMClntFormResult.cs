/*
 * Holds the table name SAMCLNTFORMRESULT and its column names as string constants for code that
 * reads or writes these rows.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAMCLNTFORMRESULT: имя таблицы и имена её полей.
		/// </summary>
		public static class SAMClntFormResult
		{
			public const string TableName = "SAMCLNTFORMRESULT";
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
