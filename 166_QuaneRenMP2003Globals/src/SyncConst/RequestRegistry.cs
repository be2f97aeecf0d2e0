namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица REQUESTREGISTRY: имя таблицы и имена её полей.
		/// </summary>
		public static class RequestRegistry
		{
			public const string TableName = "REQUESTREGISTRY";
			public const string IsSent = "ISSENT";
			public const string ParentRequestID = "PARENTREQUESTID";
			public const string RequestID = "REQUESTID";
			public const string RequestSendTime = "REQUESTSENDTIME";
			public const string RequestType = "REQUESTTYPE";
		}
	}
}
