namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCDIRS: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncDirs
		{
			public const string TableName = "DATASYNCDIRS";
			public const string DirName = "DIRNAME";
			public const string SyncDir = "SYNCDIR";
			public const string SyncPriority = "SYNCPRIORITY";
			public const string UpdateNum = "UPDATENUM";
		}
	}
}
