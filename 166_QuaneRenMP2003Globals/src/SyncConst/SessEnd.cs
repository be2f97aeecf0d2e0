namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SESSEND: имя таблицы и имена её полей.
		/// </summary>
		public static class SessEnd
		{
			public const string TableName = "SESSEND";
			public const string SAreaID = "SAREAID";
			public const string SessEndTime = "SESSEND";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
