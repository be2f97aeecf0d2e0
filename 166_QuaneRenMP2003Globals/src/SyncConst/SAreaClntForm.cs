namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAREACLNTFORM: имя таблицы и имена её полей.
		/// </summary>
		public static class SAreaClntForm
		{
			public const string TableName = "SAREACLNTFORM";
			public const string ClntFormID = "CLNTFORMID";
			public const string SAreaID = "SAREAID";
		}
	}
}
