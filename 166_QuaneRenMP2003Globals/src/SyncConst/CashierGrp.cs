namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHIERGRP: имя таблицы и имена её полей.
		/// </summary>
		public static class CashierGrp
		{
			public const string TableName = "CASHIERGRP";
			public const string CashierGrpDisabled = "CASHIERGRPDISABLED";
			public const string CashierGrpId = "CASHIERGRPID";
			public const string CashierGrpName = "CASHIERGRPNAME";
		}
	}
}
