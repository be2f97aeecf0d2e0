namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCBLOCKEDCLNT2: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncBlockedClnt2
		{
			public const string TableName = "DATASYNCBLOCKEDCLNT2";
			public const string BlockType = "BLOCKTYPE";
			public const string ClientID = "CLIENTID";
			public const string SAreaID = "SAREAID";
		}
	}
}
