/*
 * Nests in SyncConst the DCARD table name and its column names as upper-case string constants.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DCARD: имя таблицы и имена её полей.
		/// </summary>
		public static class DCard
		{
			public const string TableName = "DCARD";
			/// <summary>
			/// ClntID has the same "CLNTID" value as the ClntSum and ClntFormProperty fields of
			/// that name.
			/// </summary>
			public const string ClntID = "CLNTID";
			public const string DCardCode = "DCARDCODE";
			public const string DCardID = "DCARDID";
			public const string DCardName = "DCARDNAME";
			public const string IsPayment = "ISPAYMENT";
			public const string Locked = "LOCKED";
			public const string PINCode = "PINCODE";
		}
	}
}
