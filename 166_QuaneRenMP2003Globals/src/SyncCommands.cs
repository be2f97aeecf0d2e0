using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Ключи команд, передаваемых службам синхронизации в хэш-таблице параметров
	/// (ключ - команда, значение - её данные). Синонимы одной команды имеют один ключ.
	/// </summary>
	public sealed class SyncCommands
	{
		private SyncCommands()
		{
		}

		/// <summary>Передавать только продажи (bool)</summary>
		public const string SendOnlySales = "SendOnlySales";
		/// <summary>Синоним SendOnlySales</summary>
		public const string SalesOnlySend = SendOnlySales;

		/// <summary>Синхронизировать весы (ScaleSyncCmdItem[])</summary>
		public const string ScaleSyncCmd = "ScaleSyncCmd";
		/// <summary>Синоним ScaleSyncCmd</summary>
		public const string SyncScale = ScaleSyncCmd;

		/// <summary>Число лицензионных подключений по типам систем (Dictionary&lt;int, int&gt;)</summary>
		public const string LicNumConnections = "LicNumConnections";
		/// <summary>Синоним LicNumConnections</summary>
		public const string UpdateLicConnections = LicNumConnections;
		/// <summary>Синоним LicNumConnections</summary>
		public const string LicenseInfo = LicNumConnections;

		/// <summary>Обновление лицензий (список сведений о лицензиях); синоним AdminSetProcessingStatus:
		/// лицензию процессинга клиент сервера данных передает серверу этим ключом</summary>
		public const string LicUpdate = AdminSetProcessingStatus;
		/// <summary>Список блокируемых клиентов (ArrayList)</summary>
		public const string BlockClientsList = "BlockClientsList";
		/// <summary>Синхронизация клиентов по расписанию (ArrayList клиентов)</summary>
		public const string ScheduledClientsSync = "ScheduledClientsSync";
		/// <summary>Установка администратором статуса процессинга (List&lt;KeyValuePair&lt;int, bool&gt;&gt;)</summary>
		public const string AdminSetProcessingStatus = "AdminSetProcessingStatus";
	}
}
