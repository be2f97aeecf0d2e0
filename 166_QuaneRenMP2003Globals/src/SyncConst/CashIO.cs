namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHIO: имя таблицы и имена её полей.
		/// </summary>
		public static class CashIO
		{
			public const string TableName = "CASHIO";
			public const string CashIoTime = "CASHIOTIME";
			public const string SAreaID = "SAREAID";
			public const string SessID = "SESSID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
