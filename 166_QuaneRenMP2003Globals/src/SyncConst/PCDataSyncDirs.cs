namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица PCDATASYNCDIRS: имя таблицы и имена её полей.
		/// </summary>
		public static class PCDataSyncDirs
		{
			public const string TableName = "PCDATASYNCDIRS";
			public const string DirName = "DIRNAME";
		}
	}
}
