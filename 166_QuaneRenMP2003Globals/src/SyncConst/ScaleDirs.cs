namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEDIRS: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleDirs
		{
			public const string TableName = "SCALEDIRS";
			public const string DirName = "DIRNAME";
			public const string DirUpdateNum = "DIRUPDATENUM";
		}
	}
}
