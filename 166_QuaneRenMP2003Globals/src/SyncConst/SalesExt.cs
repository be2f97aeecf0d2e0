namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SALESEXT: имя таблицы и имена её полей.
		/// </summary>
		public static class SalesExt
		{
			public const string TableName = "SALESEXT";
			public const string SalesExtKey = "SALESEXTKEY";
			public const string SalesExtValue = "SALESEXTVALUE";
			public const string SalesNum = "SALESNUM";
			public const string SAreaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
