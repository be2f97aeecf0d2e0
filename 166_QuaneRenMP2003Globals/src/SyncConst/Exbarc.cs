namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица EXBARC: имя таблицы и имена её полей.
		/// </summary>
		public static class Exbarc
		{
			public const string TableName = "EXBARC";
			public const string ExBarcBody = "EXBARCBODY";
			public const string ExBarcID = "EXBARCID";
			public const string ExBarcType = "EXBARCTYPE";
			public const string PackID = "PACKID";
		}
	}
}
