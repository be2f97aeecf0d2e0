using System;
using System.Collections;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataPump;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	/// <summary>
	/// Запрос на начало цикла обмена: обработчик может отменить цикл.
	/// </summary>
	public class StartCycleRequestEventArgs : EventArgs
	{
		private bool cancel;

		public bool Cancel
		{
			get { return cancel; }
			set { cancel = value; }
		}
	}

	/// <summary>
	/// Окончание цикла обмена.
	/// </summary>
	public class EndCycleEventArgs : EventArgs
	{
	}

	public delegate void StartCycleRequestEventHandler(object sender, StartCycleRequestEventArgs args);

	public delegate void EndCycleEventHandler(object sender, EndCycleEventArgs args);
}

namespace QuaneRen.MP2003.SyncService.DataSyncClient
{
	/// <summary>
	/// Клиент доставки данных с сервера данных (ДД), как его вызывает сервер Центра обработки.
	/// Сам обмен ведет поток клиента синхронизации данных (DataSyncClientThread части 088), которого
	/// в сборке еще нет: Run сообщает об этом исключением, так что включенная в настройках доставка
	/// не запускается молча.
	/// </summary>
	public class MPDataServerClient
	{
		private bool isRunning;

		public event InfoChangedEventHandler InfoChanged;
		public event StartCycleRequestEventHandler StartCycleRequest;
		public event EndCycleEventHandler EndCycle;

		public bool IsRunning
		{
			get { return isRunning; }
		}

		/// <summary>
		/// Запуск доставки данных с параметрами подключения к серверу данных (ключи DBConst.Pump*).
		/// </summary>
		public void Run(Hashtable parameters)
		{
			if (parameters == null)
				throw new ArgumentNullException("parameters");

			throw new NotSupportedException(string.Format(
				"Data delivery from {0} is not available: the data sync client is not part of this build.",
				parameters[DBConst.PumpServerLocation]));
		}

		public void Stop()
		{
			isRunning = false;
		}
	}
}
