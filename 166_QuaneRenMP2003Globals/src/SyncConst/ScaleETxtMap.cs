namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEETXTMAP: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleETxtMap
		{
			public const string TableName = "SCALEETXTMAP";
			public const string Dirty = "DIRTY";
			public const string ScaleID = "SCALEID";
			public const string StringID = "STRINGID";
		}
	}
}
