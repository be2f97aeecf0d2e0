using System;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	/// <summary>
	/// Интерфейс службы контроля сумм лицевых счетов
	/// </summary>
	public interface IAccountService
	{
		/// <summary>
		/// Зависимость от соединения
		/// </summary>
		/// <returns>
		/// Dal - true
		/// Remote - false
		/// </returns>
		bool GetIsRootProcessing();

		/// <summary>
		/// Обработка документа
		/// </summary>
		/// <param name="document">Документ</param>
		/// <param name="isPrimary">Признак первичности документа</param>
		void ProcessDocument(AccountDocument document, bool isPrimary);

		/// <summary>
		/// Открытие лицевого счета
		/// </summary>
		/// <param name="accountTypeID">Идентификатор типа счета</param>
		/// <param name="currencyID">Идентификатор валюты</param>
		/// <param name="clientID">Идентификатор клиента</param>
		/// <param name="comment">Комментарий</param>
		/// <param name="isBlocked">Признак закрытия</param>
		/// <returns></returns>
		Guid OpenAccount(int accountTypeID, int currencyID, int clientID, string comment, bool isBlocked);

		/// <summary>
		/// Открытие лицевого счета указанного типа и валюты для безналичных расчетов
		/// </summary>
		/// <param name="accountTypeID">Идентификатор типа счета</param>
		/// <param name="currencyID">Идентификатор валюты</param>
		/// <param name="clientID">Идентификатор клиента</param>
		/// <param name="maxCredit">Максимально доступный кредит</param>
		/// <param name="comment">Комментарий</param>
		/// <param name="isBlocked">Признак закрытия</param>
		/// <returns></returns>
		Guid OpenCreditAccount(int accountTypeID, int currencyID, int clientID, decimal maxCredit, string comment, bool isBlocked);

		/// <summary>
		/// Закрытие лицевого счета
		/// </summary>
		/// <param name="accountID">Идентификатор лицевого счета</param>
		/// <param name="checkIsZeroSum">Обязательно проверять нулевой остаток</param>
		void CloseAccount(Guid accountID, bool checkIsZeroSum);

		/// <summary>
		/// Установка кредитного лимита
		/// </summary>
		/// <param name="accountID">Идентификатор лицевого счета</param>
		/// <param name="sum">Сумма</param>
		void SetMaxCredit(Guid accountID, decimal sum);

		/// <summary>
		/// Блокирование/разблокирование
		/// </summary>
		/// <param name="accountID">Идентификатор лицевого счета</param>
		void LockAccount(Guid accountID);

		/// <summary>
		/// Разблокирование/блокирование
		/// </summary>
		/// <param name="accountID">Идентификатор лицевого счета</param>
		void UnlockAccount(Guid accountID);


		/// <summary>
		/// Загрузка данных лицевого счета
		/// </summary>
		/// <param name="accountID">Идентификатор лицевого счета</param>
		/// <returns></returns>
		Account GetAccountData(Guid accountID);

		/// <summary>
		/// Загрузка данных лицевых счетов по идентификатору клиента
		/// </summary>
		/// <param name="clientID">Идентификатор клиента</param>
		/// <param name="onlyUnlocked">Только с разблокированными счетами</param>
		/// <returns></returns>
		Account[] LoadAccounts(int clientID, bool onlyUnlocked);

		/// <summary>
		/// Загрузка данных лицевых счетов по DCArdCode и установкам схемы оплаты
		/// </summary>
		/// <param name="dcardCode">DCardCode</param>
		/// <param name="paymentSchemeID">Схема оплаты</param>
		/// <param name="onlyUnlocked">Только с разблокированными счетами</param>
		/// <returns></returns>
		Account[] LoadAccounts(string dcardCode, int paymentSchemeID, bool onlyUnlocked);

		/// <summary>
		/// Загрузка всех документов, зафиксированных на лицевом счете клиента с указанной валютой и типом счета
		/// </summary>
		/// <param name="clientId">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyId">Валюта лицевого счета</param>
		Guid[] GetAccountDocID(int clientId, int accountTypeID, int currencyId);

		/// <summary>
		/// Загрузка всех документов, зафиксированных на лицевом счете клиента с указанной валютой, типом счета и датами выполнения
		/// </summary>
		/// <param name="clientId">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyId">Валюта лицевого счета</param>
		/// <param name="dateBegin">Начальная дата интервала</param>
		/// <param name="dateEnd">Конечная дата интервала</param>
		Guid[] GetAccountDocID(int clientId, int accountTypeID, int currencyId, DateTime dateBegin, DateTime dateEnd);

		/// <summary>
		/// Получение дебетовых и кредитовых сумм лицевого счета клиента с указанной валютой и типом счета
		/// </summary>
		/// <param name="clientId">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyId">Валюта лицевого счета</param>
		/// <param name="debit">Дебетовая сумма</param>
		/// <param name="credit">Кредитовая сумма</param>
		void GetAccountSum(int clientId, int accountTypeID, int currencyId, out Money debit, out Money credit);

		/// <summary>
		/// Получение дебетовых и кредитовых сумм лицевого счета клиента с указанной валютой и типом счета и датами выполнения
		/// </summary>
		/// <param name="clientId">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyId">Валюта лицевого счета</param>
		/// <param name="dateFrom">Начальная дата интервала</param>
		/// <param name="dateTo">Конечная дата интервала</param>
		/// <param name="debit">Дебетовая сумма</param>
		/// <param name="credit">Кредитовая сумма</param>
		void GetAccountSum(int clientId, int accountTypeID, int currencyId, DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit);

		/// <summary>
		/// Получение дебетовых и кредитовых сумм лицевого счета клиента с указанной валютой и типом счета
		/// </summary>
		/// <param name="clientID">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyID">Валюта лицевого счета</param>
		/// <param name="docType">Вид документа</param>
		/// <param name="debit">Дебетовая сумма</param>
		/// <param name="credit">Кредитовая сумма</param>
		void GetAccountSum(int clientID, int accountTypeID, int currencyID, int docType, out Money debit, out Money credit);

		/// <summary>
		/// Получение дебетовых и кредитовых сумм лицевого счета клиента с указанной валютой и типом счета и датами выполнения
		/// </summary>
		/// <param name="clientId">Идентификатор клиента</param>
		/// <param name="accountTypeID">Тип счета</param>
		/// <param name="currencyID">Валюта лицевого счета</param>
		/// <param name="docType">Вид документа</param>
		/// <param name="dateFrom">Начальная дата интервала</param>
		/// <param name="dateTo">Конечная дата интервала</param>
		/// <param name="debit">Дебетовая сумма</param>
		/// <param name="credit">Кредитовая сумма</param>
		void GetAccountSum(int clientId, int accountTypeID, int currencyID, int docType, DateTime dateFrom, DateTime dateTo, out Money debit, out Money credit);

		/// <summary>
		/// Поиск клиента по комментарию счета
		/// </summary>
		/// <param name="accountComment">Комментарий счета</param>
		/// <param name="isLocal">Счет принадлежит локальному ПЦ</param>
		/// <returns></returns>
		int[] FindClient(string accountComment, bool isLocal);

		/// <summary>
		/// Загрузка информации по валюте
		/// </summary>
		/// <param name="currencyID">Идентификатор валюты</param>
		/// <returns></returns>
		Currency LoadCurrency(int currencyID);
	}
}
