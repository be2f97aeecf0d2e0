namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BACKREQUESTITEMS: имя таблицы и имена её полей.
		/// </summary>
		public static class BackRequestItems
		{
			public const string TableName = "BACKREQUESTITEMS";
			public const string RequestID = "REQUESTID";
			public const string RequestKey = "REQUESTKEY";
			public const string RequestVal = "REQUESTVAL";
			public const string SAreaID = "SAREAID";
			public const string SystemID = "SYSTEMID";
		}
	}
}
