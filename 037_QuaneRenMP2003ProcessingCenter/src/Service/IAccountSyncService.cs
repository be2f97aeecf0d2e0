using System;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using System.Data;
using System.Collections;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Synchronisation state of a client centre, returned by StartSession and kept in
	/// ProcessingSyncInfo. Stopped through Confirmed map to 0 through 3, so the member order must
	/// stay fixed wherever the number is stored or sent.
	/// </summary>
	public enum AccountSyncStatus
	{
		/// <summary>
		/// Остановлен
		/// </summary>
		Stopped,
		/// <summary>
		/// Приостановлен
		/// </summary>
		Suspended,
		/// <summary>
		/// Ожидание
		/// </summary>
		Wait,
		/// <summary>
		/// Подтвержден
		/// </summary>
		Confirmed,
		Ready,
		SessionStarted,
		WritingError,
		FullSyncRequired,
		Sync,
		Error
	}

	/// <summary>
	/// Интерфейс сервиса синхронизации биллинга
	/// </summary>
	public interface IAccountSyncService
	{
		/// <summary>
		/// Регистрация клиентского ПЦ
		/// </summary>
		/// <param name="clientInfo">Информация о клиентском ПЦ</param>
		/// <returns></returns>
		Guid RegisterClient(Hashtable clientInfo);

		/// <summary>
		/// Освобождение
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		void UnregisterClient(Guid regToken);

		/// <summary>
		/// Запуск цикла
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		void StartCycle(Guid regToken);

		/// <summary>
		/// Завершение цикла
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		void EndCycle(Guid regToken);

		/// <summary>
		/// Вычисление последнего идентификатора обновления клиентского ПЦ
		/// </summary>
		/// <returns></returns>
		long GetAccountUpdateNum(Guid regToken);

		/// <summary>
		/// Запуск сессии
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		AccountSyncStatus StartSession(Guid regToken);

		/// <summary>
		/// Передача счетов
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		/// <param name="dirAccount">Справочник счетов</param>
		/// <param name="accountDocList">Список документов с проводками</param>
		void WriteAccount(Guid regToken, DataTable dirAccount, List<KeyValuePair<AccountDocSync, AccountTransSync[]>> accountDocList);

		/// <summary>
		/// Чтение счетов
		/// </summary>
		/// <param name="regToken">Идентификатор регистрации</param>
		/// <param name="updateNumFrom">Начальный номер обновления</param>
		/// <param name="updateNumTo">Конечный номер обновления</param>
		DataTable ReadAccount(Guid regToken, long updateNumFrom, long updateNumTo);
	}
}
