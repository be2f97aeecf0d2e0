namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTLISTACTIVITY: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntListActivity
		{
			public const string TableName = "CLNTLISTACTIVITY";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
			public const string SystemName = "SYSTEMNAME";
			public const string SystemType = "SYSTEMTYPE";
		}
	}
}
