namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHIERPVG: имя таблицы и имена её полей.
		/// </summary>
		public static class CashierPvg
		{
			public const string TableName = "CASHIERPVG";
			public const string CashierGrpId = "CASHIERGRPID";
			public const string CashierPvgKey = "CASHIERPVGKEY";
			public const string CashierPvgValue = "CASHIERPVGVALUE";
		}
	}
}
