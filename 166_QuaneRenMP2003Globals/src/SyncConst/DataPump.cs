namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATAPUMP: имя таблицы и имена её полей.
		/// </summary>
		public static class DataPump
		{
			public const string TableName = "DATAPUMP";
			public const string DirName = "DIRNAME";
			public const string RecordNum = "RECORDNUM";
		}
	}
}
