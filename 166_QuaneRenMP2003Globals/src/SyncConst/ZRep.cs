namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ZREP: имя таблицы и имена её полей.
		/// </summary>
		public static class ZRep
		{
			public const string TableName = "ZREP";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string WorkDayID = "WORKDAYID";
			public const string ZRepTime = "ZREPTIME";
		}
	}
}
