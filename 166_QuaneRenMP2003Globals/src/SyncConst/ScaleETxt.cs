namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица SCALEETXT: имя таблицы и имена её полей.
		/// </summary>
		public static class ScaleETxt
		{
			public const string TableName = "SCALEETXT";
			public const string ETxtText = "ETXTTEXT";
			public const string StringID = "STRINGID";
		}
	}
}
