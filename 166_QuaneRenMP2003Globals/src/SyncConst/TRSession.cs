namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица TRSESSION: имя таблицы и имена её полей.
		/// </summary>
		public static class TRSession
		{
			public const string TableName = "TRSESSION";
			public const string TRChannelName = "TRCHANNELNAME";
			public const string TRDeviceId = "TRDEVICEID";
			public const string TRSessionId = "TRSESSIONID";
			public const string TRSessionStart = "TRSESSIONSTART";
			public const string TRSessionStatus = "TRSESSIONSTATUS";
		}
	}
}
