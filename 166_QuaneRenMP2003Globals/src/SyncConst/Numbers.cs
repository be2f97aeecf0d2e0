namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица NUMBERS: имя таблицы и имена её полей.
		/// </summary>
		public static class Numbers
		{
			public const string TableName = "NUMBERS";
			public const string NumberID = "NUMBERID";
			public const string NumberName = "NUMBERNAME";
			public const string NumberVal = "NUMBERVALUE";
		}
	}
}
