namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица RSORDERNUM: имя таблицы и имена её полей.
		/// </summary>
		public static class RSOrderNum
		{
			public const string TableName = "RSORDERNUM";
		}
	}
}
