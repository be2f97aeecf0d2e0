namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица RSPLACE: имя таблицы и имена её полей.
		/// </summary>
		public static class RSPlace
		{
			public const string TableName = "RSPLACE";
			public const string RSHallId = "RSHALLID";
			public const string RSPlaceId = "RSPLACEID";
		}
	}
}
