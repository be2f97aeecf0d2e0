namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SESS: имя таблицы и имена её полей.
		/// </summary>
		public static class Sess
		{
			public const string TableName = "SESS";
			public const string SAreaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SessStartTime = "SESSSTART";
			public const string SystemID = "SYSTEMID";
			public const string WorkDayID = "WORKDAYID";
		}
	}
}
