namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SDEPT: имя таблицы и имена её полей.
		/// </summary>
		public static class SDept
		{
			public const string TableName = "SDEPT";
			public const string SAreaID = "SAREAID";
			public const string SDeptID = "SDEPTID";
			public const string SDeptName = "SDEPTNAME";
		}
	}
}
