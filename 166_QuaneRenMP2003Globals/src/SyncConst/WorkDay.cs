namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WORKDAY: имя таблицы и имена её полей.
		/// </summary>
		public static class WorkDay
		{
			public const string TableName = "WORKDAY";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string WorkDayID = "WORKDAYID";
			public const string WorkDayStart = "WORKDAYSTART";
		}
	}
}
