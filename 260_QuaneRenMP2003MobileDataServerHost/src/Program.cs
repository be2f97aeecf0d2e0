using System;
using System.IO;
using System.ServiceProcess;
using QuaneRen.MP2003.MobileDataServer.Settings;
using QuaneRen.MP2003.MobileDataServer.Settings.Plugins;

namespace QuaneRen.MP2003.MobileDataServer.Host
{
	static class Program
	{
		/// <summary>
		/// Запускает службу сервера мобильных устройств; с ключом -settings ID - окно настроек модуля ID
		/// на базе из MobileDataServer.xml, как её читает служба.
		/// </summary>
		static void Main(string[] args)
		{
			if (args.Length == 2 && args[0] == "-settings")
			{
				SettingsManager settingsManager = new SettingsManager(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, MobileDataServerService.SettingsFileName));
				settingsManager.LoadFileSettings();
				settingsManager.LoadSettings();
				bool rebootRequired;
				foreach (Plugin plugin in settingsManager.Settings.InstalledPlugins)
					if (plugin.PluginId == args[1])
						plugin.ShowSettings(out rebootRequired);
				return;
			}
			// Blocks until stopped and only works when the service manager (mono-service) launches it.
			ServiceBase.Run(new ServiceBase[] { new MobileDataServerService() });
		}
	}
}
