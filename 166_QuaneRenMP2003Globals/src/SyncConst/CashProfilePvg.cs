namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHPROFILEPVG: имя таблицы и имена её полей.
		/// </summary>
		public static class CashProfilePvg
		{
			public const string TableName = "CASHPROFILEPVG";
			public const string CashProfileId = "CASHPROFILEID";
			public const string CashProfilePvgValue = "CASHPROFILEPVGVALUE";
		}
	}
}
