namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица IMPORTTRANSLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class ImportTransLog
		{
			public const string TableName = "IMPORTTRANSLOG";
			public const string ErrorCode = "ERRORCODE";
			public const string Message = "MESSAGE";
			public const string TimeParsed = "TIMEPARSED";
			public const string TransLogID = "TRANSLOGID";
		}
	}
}
