namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WORKDAYEND: имя таблицы и имена её полей.
		/// </summary>
		public static class WorkDayEnd
		{
			public const string TableName = "WORKDAYEND";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string WorkDayEndTime = "WORKDAYEND";
			public const string WorkDayID = "WORKDAYID";
		}
	}
}
