namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица FIRMWAREHOUSE: имя таблицы и имена её полей.
		/// </summary>
		public static class FirmWarehouse
		{
			public const string TableName = "FIRMWAREHOUSE";
			public const string FirmID = "FIRMID";
			public const string WarehouseID = "WAREHOUSEID";
		}
	}
}
