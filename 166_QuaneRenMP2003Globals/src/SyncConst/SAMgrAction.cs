namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SAMGRACTION: имя таблицы и имена её полей.
		/// </summary>
		public static class SAMgrAction
		{
			public const string TableName = "SAMGRACTION";
			public const string ActionID = "ACTIONID";
			public const string ActionName = "ACTIONNAME";
			public const string IsActive = "ISACTIVE";
		}
	}
}
