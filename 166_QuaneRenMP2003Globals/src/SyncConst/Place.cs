namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PLACE: имя таблицы и имена её полей.
		/// </summary>
		public static class Place
		{
			public const string TableName = "PLACE";
			public const string HallId = "HALLID";
			public const string PlaceId = "PLACEID";
			public const string PlaceName = "PLACENAME";
			public const string PlaceTariff = "PLACETARIFF";
		}
	}
}
