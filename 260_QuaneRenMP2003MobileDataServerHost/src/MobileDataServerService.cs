using System;
using System.IO;
using System.ServiceProcess;
using System.Threading;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.MP2003.MobileDataServer.Settings.Clients;

namespace QuaneRen.MP2003.MobileDataServer.Host
{
	/// <summary>
	/// Служба сервера мобильных устройств: читает базу из MobileDataServer.xml (рядом с программой),
	/// настройки из её таблиц и запускает MDSServicesManager; когда он запущен, терминалы из MDSCLIENT
	/// (кроме заблокированных) становятся известными сессиям. На события ServiceEvent служба не
	/// подписывается: их рассылает UIMessageSender, которому нужен поток WinForms.
	/// </summary>
	public class MobileDataServerService : ServiceBase
	{
		public const string SettingsFileName = "MobileDataServer.xml";
		private const int StateTimeout = 30000;

		private SettingsManager settingsManager;
		private MDSServicesManager manager;
		private Thread clientsThread;

		public MobileDataServerService()
		{
			ServiceName = "QuaneRen.MP2003.MobileDataServer";
		}

		protected override void OnStart(string[] args)
		{
			settingsManager = new SettingsManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SettingsFileName));
			settingsManager.LoadFileSettings();
			settingsManager.LoadSettings();
			manager = new MDSServicesManager();
			manager.Start(settingsManager.Settings);

			clientsThread = new Thread(AddClients);
			clientsThread.IsBackground = true;
			clientsThread.Start();
		}

		protected override void OnStop()
		{
			if (manager == null)
				return;
			// Stop takes effect only once the manager has started; it ends within a second of its loop.
			DateTime end = DateTime.Now.AddMilliseconds(StateTimeout);
			while (manager.State != MDSServicesState.Stoped && DateTime.Now < end)
			{
				manager.Stop();
				Thread.Sleep(100);
			}
		}

		/// <summary>
		/// Ждёт запуска менеджера и добавляет известные терминалы.
		/// </summary>
		private void AddClients()
		{
			DateTime end = DateTime.Now.AddMilliseconds(StateTimeout);
			while (manager.State != MDSServicesState.Started)
			{
				if (DateTime.Now > end)
					return;
				Thread.Sleep(100);
			}
			int count = 0;
			foreach (Client client in settingsManager.Settings.ClientList.Clients)
			{
				if (client.Blocked)
					continue;
				try
				{
					manager.ExecuteClientAction(MDSClientAction.Add, client);
					count++;
				}
				catch (Exception ex)
				{
					Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
				}
			}
			Log.Write("Известных терминалов: " + count, Log.MessageType.System, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Info));
		}
	}
}
