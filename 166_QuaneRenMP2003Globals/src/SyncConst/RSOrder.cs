/*
 * Holds the table name RSORDER and its column names as string constants; queries and row access
 * over this table can refer to these instead of repeating literal column names.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица RSORDER: имя таблицы и имена её полей.
		/// </summary>
		public static class RSOrder
		{
			public const string TableName = "RSORDER";
			public const string RSHallId = "RSHALLID";
			public const string RSOrderCashierId = "RSORDERCASHIERID";
			public const string RSOrderChangeTime = "RSORDERCHANGETIME";
			public const string RSOrderDiscountSum = "RSORDERDISCOUNTSUM";
			public const string RSOrderGuestCount = "RSORDERGUESTCOUNT";
			public const string RSOrderNum = "RSORDERNUM";
			public const string RSOrderOpenTime = "RSORDEROPENTIME";
			public const string RSOrderStatus = "RSORDERSTATUS";
			public const string RSOrderSum = "RSORDERSUM";
			public const string RSPlaceId = "RSPLACEID";
		}
	}
}
