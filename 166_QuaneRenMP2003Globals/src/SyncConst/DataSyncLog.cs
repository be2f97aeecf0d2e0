namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица DATASYNCLOG: имя таблицы и имена её полей.
		/// </summary>
		public static class DataSyncLog
		{
			public const string TableName = "DATASYNCLOG";
			public const string EventData = "EVENTDATA";
			public const string EventTime = "EVENTTIME";
			public const string Seq = "SEQ";
			public const string SeqGen = "SEQGEN";
			public const string SyncAction = "SYNCACTION";
			public const string SystemID = "SYSTEMID";
		}
	}
}
