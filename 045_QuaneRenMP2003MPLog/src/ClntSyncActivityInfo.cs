using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Запись статистики обмена справочником с клиентом синхронизации (таблица CLNTSYNCACTIVITY):
	/// передаётся в Log.Write как DBLogData типа DBLogType.ClntSyncActivity.
	/// </summary>
	[Serializable]
	public class ClntSyncActivityInfo
	{
		private int eventCode;
		private DateTime eventTime;
		private int sareaID;
		private int systemID;
		private string dirName;
		private short direction;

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

		/// <summary>Имя справочника</summary>
		public string DirName
		{
			get { return dirName; }
			set { dirName = value; }
		}

		/// <summary>Направление передачи</summary>
		public short Direction
		{
			get { return direction; }
			set { direction = value; }
		}
	}
}
