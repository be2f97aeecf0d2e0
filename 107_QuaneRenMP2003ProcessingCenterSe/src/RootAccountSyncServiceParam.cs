using System;
using System.Collections;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Структура параметров сервиса синхронизации счетов центрального объекта
	/// </summary>
	internal struct RootAccountSyncServiceParam
	{
        /// <summary>
        /// Параметры подключения к удаленной (центральной) базе
        /// </summary>
        public Hashtable RemoteDBParam;

		/// <summary>
		/// Размер пула
		/// </summary>
		public int PoolSize;
		/// <summary>
		/// Таймаут обработки
		/// </summary>
		public int ProcessingPeriod;
		/// <summary>
		/// Таймаут хранения
		/// </summary>
		public int StorePeriod;
		/// <summary>
		/// Размер пакета
		/// </summary>
		public int PacketSize;
		/// <summary>
		/// Максимальное число пакетов обрабатывается в одной итерации 
		/// </summary>
		public int RootSyncMaxPacketsCount;
		/// <summary>
		/// Максимальное число одновременно исполняемых потоков
		/// </summary>
		public int RootSyncThreadsCount;
		/// <summary>
		/// Время запуска удаления старых проводок
		/// </summary>
        public TimeSpan CleanerStartTime;
	}
}
