namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица REST: имя таблицы и имена её полей.
		/// </summary>
		public static class Rest
		{
			public const string TableName = "REST";
			public const string PackID = "PACKID";
			public const string SAreaID = "SAREAID";
			public const string WarehouseID = "WAREHOUSEID";
		}
	}
}
