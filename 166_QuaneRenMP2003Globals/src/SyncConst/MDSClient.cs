namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица MDSCLIENT: имя таблицы и имена её полей.
		/// </summary>
		public static class MDSClient
		{
			public const string TableName = "MDSCLIENT";
			public const string ClientSareaID = "CLIENTSAREAID";
			public const string MDSClientID = "MDSCLIENTID";
		}
	}
}
