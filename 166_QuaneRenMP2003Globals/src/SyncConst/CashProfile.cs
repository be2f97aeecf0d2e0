namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHPROFILE: имя таблицы и имена её полей.
		/// </summary>
		public static class CashProfile
		{
			public const string TableName = "CASHPROFILE";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfileName = "CASHPROFILENAME";
			public const string SysLogProfileId = "SYSLOGPROFILEID";
		}
	}
}
