using System;
using System.Collections;

using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	/// <summary>
	/// Служба обмена данными с другой базой (памп, клиент сервера данных): запуск, остановка,
	/// команды и события цикла обмена.
	/// </summary>
	public interface IMPDataPump
	{
		/// <summary>Проверка наличия новых данных: обработчик может запретить их прием</summary>
		event NewDataCheckedEventHandler NewData;
		/// <summary>Прием данных завершен</summary>
		event EndRecieveDataEventHandler EndRecieveData;
		/// <summary>Запрос на начало цикла обмена: обработчик может отложить цикл</summary>
		event StartCycleRequestEventHandler StartCycleRequest;
		/// <summary>Цикл обмена завершен</summary>
		event EndCycleEventHandler EndCycle;
		/// <summary>Сообщение о ходе работы</summary>
		event InfoChangedEventHandler InfoChanged;
		/// <summary>Запрос разрешения выполнить команду выгрузки</summary>
		event QueryCommandEventHandler QueryCommand;

		/// <summary>Служба запущена</summary>
		bool IsRunning { get; }

		/// <summary>Запуск с параметрами подключения (ключи DBConst)</summary>
		void Run(Hashtable conParams);

		/// <summary>Остановка</summary>
		void Stop();

		/// <summary>Команда работающей службе (ключи SyncCommands)</summary>
		void PostCommand(Hashtable cmdParam);

		/// <summary>Роль, в которой работает служба</summary>
		RoleType GetRoleType();
	}
}
