namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEARTEX: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleArtEx
		{
			public const string TableName = "SCALEARTEX";
			public const string ArtCode = "ARTCODE";
			public const string ArtNum = "ARTNUM";
			public const string PackPrice = "PACKPRICE";
			public const string PackShelfLife = "PACKSHELFLIFE";
			public const string SDeptID = "SDEPTID";
		}
	}
}
