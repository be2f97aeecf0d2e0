/*
 * Holds constants naming the COMPOSINGR table and its columns inside the shared partial SyncConst
 * class.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица COMPOSINGR: имя таблицы и имена её полей.
		/// </summary>
		public static class ComposIngr
		{
			public const string TableName = "COMPOSINGR";
			public const string ComposCardID = "COMPOSCARDID";
			public const string ComposIngrID = "COMPOSINGRID";
			/// <summary>
			/// GROSSWEIGHT, NETWEIGHT and WEIGHT are separate strings, so each constant names its
			/// own column.
			/// </summary>
			public const string GrossWeight = "GROSSWEIGHT";
			public const string NetWeight = "NETWEIGHT";
			public const string PurchPrice = "PURCHPRICE";
			public const string Weight = "WEIGHT";
		}
	}
}
