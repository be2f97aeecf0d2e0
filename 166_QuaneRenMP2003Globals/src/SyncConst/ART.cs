namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ART: имя таблицы и имена её полей.
		/// </summary>
		public static class ART
		{
			public const string TableName = "ART";
			public const string ArtCode = "ARTCODE";
			public const string ArtID = "ARTID";
			public const string ArtName = "ARTNAME";
			public const string ArtSName = "ARTSNAME";
			public const string GrpID = "GRPID";
			public const string OfferID = "OFFERID";
			public const string TaxGrpID = "TAXGRPID";
		}
	}
}
