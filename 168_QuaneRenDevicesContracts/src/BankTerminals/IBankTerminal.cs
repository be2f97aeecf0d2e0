using QuaneRen.Globals.Units;

namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>
	/// Банковский терминал (и процессинг бонусов, сертификатов, кошельков), через который касса
	/// проводит безналичные операции.
	/// </summary>
	public interface IBankTerminal : IDevice
	{
		/// <summary>Текст для печати (слип).</summary>
		event PrintMessageEventHandler PrintMessage;

		/// <summary>Сообщение о ходе операции.</summary>
		event StatusMessageEventHandler StatusMessage;

		string BankName { get; }

		bool IsOfflineMode { get; }

		/// <summary>Режим работы из настроек драйвера.</summary>
		BankTerminalTransactionMode TransactionMode { get; }

		/// <summary>Привязка к кассе: место продаж, система, валюта, номер устройства.</summary>
		void Init(int sareaId, int systemId, int currencyId, int deviceId);

		bool CanExecuteTransaction(TransactionType transactionType);

		/// <summary>Дополнительные данные, которые кассир вводит перед операцией.</summary>
		TransactionInfoParameter[] GetExtendedParameters(TransactionType transactionType);

		/// <summary>Проверка введенных дополнительных данных; ошибка - DeviceException.</summary>
		void CheckExtendedParameters(TransactionInfoParameter[] extParameters, TransactionType transactionType);

		/// <summary>
		/// Выполняет операцию на сумму summa. paymentParameters - параметры исходной операции (для
		/// отмены и возврата) или null. Возвращает параметры выполненной операции.
		/// </summary>
		PaymentParameters ExecuteTransaction(Money summa, PaymentParameters paymentParameters, TransactionType transactionType, TransactionInfoParameter[] extParameters, decimal currencySum, int currencyCode, byte decimalPlace);

		/// <summary>Счета (остатки) карты cardCode.</summary>
		AccountInfo[] GetAccountsInfo(string cardCode);

		void CreateClientWithdraw(Money summa);

		void OfflineAuthorization(string authorizationCode);

		/// <summary>Строка, введенная для терминала через виртуальный порт (ввод кассира, сканер).</summary>
		void VirtualPort(string message);

		/// <summary>Прерывает выполняемую операцию.</summary>
		void Stop();

		void OpenWorkDay();

		void CloseWorkDay();

		/// <summary>Команда драйвера по номеру (сверка итогов, отчеты и т.п.).</summary>
		object ExecuteUserCommand(int commandId, object commandData);
	}
}
