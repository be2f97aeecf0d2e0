namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCCLIENTS: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncClients
		{
			public const string TableName = "DATASYNCCLIENTS";
			public const string LicExpiredDate = "LICEXPIREDDATE";
		}
	}
}
