namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TASK: имя таблицы и имена её полей.
		/// </summary>
		public static class Task
		{
			public const string TableName = "TASK";
			public const string DocID = "DOCID";
			public const string TaskStatus = "TASKSTATUS";
			public const string TaskUserID = "TASKUSERID";
		}
	}
}
