using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Параметры сервера синхронизации: число одновременных подключений к БД, ведение статистики
	/// </summary>
	internal struct SyncParam
	{
		public int maxDBConn;
		public bool useSyncStat;
	}
}
