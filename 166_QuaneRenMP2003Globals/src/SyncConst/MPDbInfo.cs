namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица MPDBINFO: имя таблицы и имена её полей.
		/// </summary>
		public static class MPDbInfo
		{
			public const string TableName = "MPDBINFO";
			public const string Appl = "APPL";
			public const string InfoKey = "INFOKEY";
			public const string InfoVal = "INFOVAL";
			public const string Ver = "VER";
		}
	}
}
