using System;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Информация о синхронизациях
	/// </summary>
	[Serializable]
	public struct ProcessingSyncInfo
	{
		/// <summary>
		/// Идентификатор
		/// </summary>
		public int SystemID;
		/// <summary>
		/// Имя хоста
		/// </summary>
		public string HostName;
		/// <summary>
		/// Наименование
		/// </summary>
		public string SystemName;
		/// <summary>
		/// Дата регистрации
		/// </summary>
		public DateTime RegiterTime;
		/// <summary>
		/// Дата последней операции
		/// </summary>
		public DateTime LastActivityTime;
		/// <summary>
		/// Последняя дата синхронизации
		/// </summary>
		public DateTime? LastSyncTime;
		/// <summary>
		/// Полученных пакетов
		/// </summary>
		public int ReceivedPackets;
		/// <summary>
		/// Отправленных пакетов
		/// </summary>
		public int SentPackets;
		/// <summary>
		/// Состояние синхронизации клиентского ПЦ
		/// </summary>
		public AccountSyncStatus SyncStatus;
		/// <summary>
		/// Последняя ошибка
		/// </summary>
		public Exception LastError;
	}
}
