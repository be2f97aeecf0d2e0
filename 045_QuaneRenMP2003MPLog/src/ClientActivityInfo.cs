using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Запись статистики активности клиента синхронизации (таблица CLIENTACTIVITY):
	/// передаётся в Log.Write как DBLogData типа DBLogType.ClientActivity.
	/// </summary>
	[Serializable]
	public class ClientActivityInfo
	{
		private int eventCode;
		private DateTime eventTime;
		private int sareaID;
		private int systemID;

		public int EventCode
		{
			get { return eventCode; }
			set { eventCode = value; }
		}

		public DateTime EventTime
		{
			get { return eventTime; }
			set { eventTime = value; }
		}

		public int SareaID
		{
			get { return sareaID; }
			set { sareaID = value; }
		}

		public int SystemID
		{
			get { return systemID; }
			set { systemID = value; }
		}
	}
}
