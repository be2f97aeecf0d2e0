/*
 * Holds the COMPOSCARD table name and its column names as string constants in the partial
 * SyncConst class. After TableName the constants are alphabetical by member name.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица COMPOSCARD: имя таблицы и имена её полей.
		/// </summary>
		public static class ComposCard
		{
			public const string TableName = "COMPOSCARD";
			public const string Appearence = "APPEARENCE";
			public const string CardComment = "CARDCOMMENT";
			public const string ComposCardDate = "COMPOSCARDDATE";
			public const string ComposCardID = "COMPOSCARDID";
			public const string ComposCardNum = "COMPOSCARDNUM";
			public const string Feature = "FEATURE";
			public const string MenuWeight = "MENUWEIGHT";
			public const string NormFX = "NORMFX";
			public const string NormMB = "NORMMB";
			public const string Production = "PRODUCTION";
			public const string Taste = "TASTE";
		}
	}
}
