/*
 * Holds the PACK table name and its column names as string constants in the partial SyncConst
 * class. After TableName they are listed alphabetically.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PACK: имя таблицы и имена её полей.
		/// </summary>
		public static class Pack
		{
			public const string TableName = "PACK";
			public const string ArtID = "ARTID";
			public const string BarcID = "BARCID";
			public const string IsDefault = "ISDEFAULT";
			public const string PackDType = "PACKDTYPE";
			/// <summary>
			/// PackPrc uses the same PACKID column name.
			/// </summary>
			public const string PackID = "PACKID";
			public const string PackName = "PACKNAME";
			public const string PackQuant = "PACKQUANT";
			public const string PackShelfLife = "PACKSHELFLIFE";
			public const string PropertyGrpID = "PROPERTYGRPID";
			public const string QuantMask = "QUANTMASK";
			public const string TareID = "TAREID";
			public const string UnitID = "UNITID";
		}
	}
}
