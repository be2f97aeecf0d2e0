namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREACLIENTCONFIG: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaClientConfig
		{
			public const string TableName = "SAREACLIENTCONFIG";
			public const string Key = "KEY";
			public const string SAreaID = "SAREAID";
			public const string Value = "VALUE";
		}
	}
}
