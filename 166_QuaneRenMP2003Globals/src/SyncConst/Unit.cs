namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица UNIT: имя таблицы и имена её полей.
		/// </summary>
		public static class Unit
		{
			public const string TableName = "UNIT";
			public const string UnitFullName = "UNITFULLNAME";
			public const string UnitID = "UNITID";
			public const string UnitName = "UNITNAME";
		}
	}
}
