namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHPROFILESPVG: имя таблицы и имена её полей.
		/// </summary>
		public static class CashProfileSPvg
		{
			public const string TableName = "CASHPROFILESPVG";
			public const string CashProfileId = "CASHPROFILEID";
		}
	}
}
