using System;
using System.Collections;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Структура параметров сервиса синхронизации счетов локальных объектов
	/// </summary>
	internal struct ChildAccountSyncServiceParam
	{
		/// <summary>
		/// Расположение центрального процессинга
		/// </summary>
		public string RootProcessingLocation;
		/// <summary>
		/// Таймаут обработки
		/// </summary>
		public int ProcessingPeriod;
		/// <summary>
		/// Размер пакета
		/// </summary>
		public int PacketSize;
		/// <summary>
		/// Таймаут отклика
		/// </summary>
		public int ReplyTimeout;
		/// <summary>
		/// Параметры "Клиента"
		/// </summary>
		public Hashtable ClientInfo;
        /// <summary>
        /// Период хранения информации о выполненных проводках
        /// </summary>
        public int StorePeriod;
		/// <summary>
		/// Время запуска удаления старых проводок
		/// </summary>
        public TimeSpan CleanerStartTime;
	}
}
