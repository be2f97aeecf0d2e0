namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица HALL: имя таблицы и имена её полей.
		/// </summary>
		public static class Hall
		{
			public const string TableName = "HALL";
			public const string HallId = "HALLID";
			public const string HallName = "HALLNAME";
			public const string SAreaId = "SAREAID";
		}
	}
}
