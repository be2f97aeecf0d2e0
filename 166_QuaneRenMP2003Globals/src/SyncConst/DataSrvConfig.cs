namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASRVCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSrvConfig
		{
			public const string TableName = "DATASRVCONFIG";
			public const string Client2ServerBlocked = "CLIENT2SERVERBLOCKED";
			public const string DataSyncProfileID = "DATASYNCPROFILEID";
			public const string Key = "KEY";
			public const string Server2ClientBlocked = "SERVER2CLIENTBLOCKED";
			public const string Value = "VALUE";
		}
	}
}
