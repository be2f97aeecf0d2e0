namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица WAREHOUSE: имя таблицы и имена её полей.
		/// </summary>
		public static class Warehouse
		{
			public const string TableName = "WAREHOUSE";
			public const string WarehouseID = "WAREHOUSEID";
		}
	}
}
