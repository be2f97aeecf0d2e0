namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCSERVERCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncServerConfig
		{
			public const string TableName = "DATASYNCSERVERCONFIG";
			public const string Key = "KEY";
			public const string PingTime = "PINGTIME";
			public const string ProfileID = "PROFILEID";
			public const string Value = "VALUE";
		}
	}
}
