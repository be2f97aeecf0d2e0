/*
 * Holds the CASHIER table name and its column names as string constants in SyncConst.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица CASHIER: имя таблицы и имена её полей.
		/// </summary>
		public static class Cashier
		{
			public const string TableName = "CASHIER";
			public const string CashierDisabled = "CASHIERDISABLED";
			/// <summary>
			/// The member name is spelled CashierGrpId while CashierID ends in capitals; both
			/// values are upper case.
			/// </summary>
			public const string CashierGrpId = "CASHIERGRPID";
			public const string CashierID = "CASHIERID";
			public const string CashierKey = "CASHIERKEY";
			public const string CashierName = "CASHIERNAME";
			public const string CashierSareaControl = "CASHIERSAREACONTROL";
		}
	}
}
