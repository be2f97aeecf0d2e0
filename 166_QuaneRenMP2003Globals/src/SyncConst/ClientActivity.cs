namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLIENTACTIVITY: имя таблицы и имена её полей.
		/// </summary>
		public static class ClientActivity
		{
			public const string TableName = "CLIENTACTIVITY";
			public const string EventCode = "EVENTCODE";
			public const string EventTime = "EVENTTIME";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
