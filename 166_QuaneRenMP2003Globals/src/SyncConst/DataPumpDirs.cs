namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATAPUMPDIRS: имя таблицы и имена её полей.
		/// </summary>
		public static class DataPumpDirs
		{
			public const string TableName = "DATAPUMPDIRS";
			public const string DirName = "DIRNAME";
			public const string PumpDir = "PUMPDIR";
			public const string PumpPriority = "PUMPPRIORITY";
			public const string PumpUpdateNum = "PUMPUPDATENUM";
			public const string SourceType = "SOURCETYPE";
		}
	}
}
