namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица REQUESTREGISTRYITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class RequestRegistryItems
		{
			public const string TableName = "REQUESTREGISTRYITEMS";
			public const string RequestID = "REQUESTID";
		}
	}
}
