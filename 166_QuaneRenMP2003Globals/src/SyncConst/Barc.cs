namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица BARC: имя таблицы и имена её полей.
		/// </summary>
		public static class Barc
		{
			public const string TableName = "BARC";
			public const string BarcID = "BARCID";
		}
	}
}
