namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CLNTFORM: имя таблицы и имена её полей.
		/// </summary>
		public static class ClntForm
		{
			public const string TableName = "CLNTFORM";
			public const string ActiveFrom = "ACTIVEFROM";
			public const string ActiveTo = "ACTIVETO";
			public const string ClntFormID = "CLNTFORMID";
			public const string ClntFormName = "CLNTFORMNAME";
			public const string OrderNum = "ORDERNUM";
			public const string UseSArea = "USESAREA";
		}
	}
}
