using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Тип данных записи журнала в базе (DBLogData.LogData)
	/// </summary>
	public enum DBLogType
	{
		System = 0,
		EventsSystemLog = System,
		ClientActivity = 1,
		Activity = ClientActivity,
		ClntSyncActivity = 2,
		SyncActivity = ClntSyncActivity,
	}
}
