namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALETAREMAP: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleTareMap
		{
			public const string TableName = "SCALETAREMAP";
			public const string Dirty = "DIRTY";
			public const string ScaleID = "SCALEID";
			public const string TareID = "TAREID";
		}
	}
}
