namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALESAREA: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleSArea
		{
			public const string TableName = "SCALESAREA";
			public const string PrcLevelID = "PRCLEVELID";
			public const string SAreaID = "SAREAID";
			public const string SAreaName = "SAREANAME";
		}
	}
}
