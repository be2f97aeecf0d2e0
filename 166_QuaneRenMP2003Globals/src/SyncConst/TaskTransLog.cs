namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TASKTRANSLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class TaskTransLog
		{
			public const string TableName = "TASKTRANSLOG";
			public const string DocID = "DOCID";
			public const string IsModified = "ISMODIFIED";
			public const string SyncStatus = "SYNCSTATUS";
		}
	}
}
