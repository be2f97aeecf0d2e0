namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREASAUSER: имя таблицы и имена её полей.
		/// </summary>
		public static class SareaSAUser
		{
			public const string TableName = "SAREASAUSER";
			public const string SareaID = "SAREAID";
			public const string SAUserID = "SAUSERID";
		}
	}
}
