namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TRPAUSE: имя таблицы и имена её полей.
		/// </summary>
		public static class TRPause
		{
			public const string TableName = "TRPAUSE";
			public const string TRSessionId = "TRSESSIONID";
		}
	}
}
