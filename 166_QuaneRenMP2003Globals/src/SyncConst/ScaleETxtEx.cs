namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEETXTEX: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleETxtEx
		{
			public const string TableName = "SCALEETXTEX";
			public const string ETxtNum = "ETXTNUM";
			public const string SDeptID = "SDEPTID";
			public const string StringID = "STRINGID";
		}
	}
}
