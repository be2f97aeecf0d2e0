/*
 * Holds the PACKPRC table name and its column names as string constants in SyncConst. It shares
 * PACKID with Pack.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PACKPRC: имя таблицы и имена её полей.
		/// </summary>
		public static class PackPrc
		{
			public const string TableName = "PACKPRC";
			public const string PackBonusMinPrice = "PACKBONUSMINPRICE";
			public const string PackExtMinPrice = "PACKEXTMINPRICE";
			public const string PackID = "PACKID";
			public const string PackMinPrice = "PACKMINPRICE";
			public const string PackPrice = "PACKPRICE";
			public const string PrcLevelID = "PRCLEVELID";
			public const string TrfSchemeID = "TRFSCHEMEID";
		}
	}
}
