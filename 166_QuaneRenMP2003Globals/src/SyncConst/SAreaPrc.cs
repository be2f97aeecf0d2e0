namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREAPRC: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaPrc
		{
			public const string TableName = "SAREAPRC";
			public const string PrcLevelID = "PRCLEVELID";
			public const string SAreaID = "SAREAID";
		}
	}
}
