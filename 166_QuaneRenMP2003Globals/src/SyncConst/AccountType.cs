namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица ACCOUNTTYPE: имя таблицы и имена её полей.
		/// </summary>
		public static class AccountType
		{
			public const string TableName = "ACCOUNTTYPE";
			public const string AccountKindValue = "ACCOUNTKINDVALUE";
			public const string AccountTypeID = "ACCOUNTTYPEID";
			public const string AccountTypeName = "ACCOUNTTYPENAME";
			public const string AccountTypeValue = "ACCOUNTTYPEVALUE";
			public const string MaxCredit = "MAXCREDIT";
		}
	}
}
