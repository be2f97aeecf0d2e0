namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PRCLEVEL: имя таблицы и имена её полей.
		/// </summary>
		public static class PrcLevel
		{
			public const string TableName = "PRCLEVEL";
			public const string PrcLevelID = "PRCLEVELID";
			public const string PrcLevelKey = "PRCLEVELKEY";
			public const string PrcLevelName = "PRCLEVELNAME";
		}
	}
}
