namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALETAREEX: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleTareEx
		{
			public const string TableName = "SCALETAREEX";
			public const string SDeptID = "SDEPTID";
			public const string TareID = "TAREID";
			public const string TareNum = "TARENUM";
		}
	}
}
