/*
 * Holds the LOCALDOCITEMS table name and its column names as string constants in SyncConst. After
 * TableName they are alphabetical.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица LOCALDOCITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class LocalDocItems
		{
			public const string TableName = "LOCALDOCITEMS";
			public const string ArtCode = "ARTCODE";
			public const string ArtID = "ARTID";
			public const string ArtName = "ARTNAME";
			public const string Barcode = "BARCODE";
			public const string DiscountSum = "DISCOUNTSUM";
			/// <summary>
			/// The same DOCID column name as in LocalDoc.
			/// </summary>
			public const string DocID = "DOCID";
			public const string ItemSum = "ITEMSUM";
			public const string ItemSumTotal = "ITEMSUMTOTAL";
			/// <summary>
			/// Each sum comes in a plain and a VAT-named column, and so does the price.
			/// </summary>
			public const string ItemSumTotalVAT = "ITEMSUMTOTALVAT";
			public const string ItemSumVAT = "ITEMSUMVAT";
			public const string PackID = "PACKID";
			public const string PackName = "PACKNAME";
			public const string Price = "PRICE";
			public const string PriceVAT = "PRICEVAT";
			public const string Quantity = "QUANTITY";
			public const string RestQuantity = "RESTQUANTITY";
			public const string UnitID = "UNITID";
			public const string UnitName = "UNITNAME";
		}
	}
}
