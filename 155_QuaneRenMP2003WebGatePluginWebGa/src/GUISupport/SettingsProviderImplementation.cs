using System.Collections.Generic;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ApplicationLayer;
using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.GUISupport
{
	/// <summary>
	/// Supplies the plug-in's settings pages and loads and saves their settings through
	/// ServicesLauncher.
	/// </summary>
	internal class SettingsProviderImplementation : SettingsProvider
	{
		public SettingsProviderImplementation()
		{
		}

		/// <summary>
		/// Загрузка настроек плагина
		/// </summary>
		/// <returns>Настройки плагина</returns>
		protected override BasicSettings LoadSettings()
		{
			// Settings are reloaded from storage so the pages start from the persisted values.
			ServicesLauncher.Instance.LoadSettings();

			// Pages edit the object returned by Clone, not ServicesLauncher.Instance.Settings
			// directly. The cast must match the one in MobileStewardSettingsControl.
			return ((MPCashDeskPluginSettings)ServicesLauncher.Instance.Settings.Clone());
		}

		/// <summary>
		/// Сохранение настроек плагина
		/// </summary>
		/// <param name="settings">Обновленные настройки плагина</param>
		protected override void SaveSettings(BasicSettings settings)
		{
			// The settings passed in here are the edited object that the pages were bound to.
			ServicesLauncher.Instance.SaveSettings(settings);
		}

		/// <summary>
		/// Получение массива используемых в плагине страниц настроек.
		/// Должен быть переопределен в плагинах ВЕБШЛЮЗа
		/// </summary>
		/// <returns>Массив используемых в плагине страниц настроек.</returns>
		protected override IBasisSettingsControl[] GetControls()
		{
			List<IBasisSettingsControl> settingsControlList = new List<IBasisSettingsControl>();

			// Общие настройки
			settingsControlList.Add(new AuthenticationSettingsControl(true));

			//Настройки мобильного официанта
            settingsControlList.Add(new MobileStewardSettingsControl());

            //Настройки онлайн сервиса
            settingsControlList.Add(new QuaneRen.MP2003.WebGate.Plugin.WebPartCore.GUI.PoolSettingsControl());

			return settingsControlList.ToArray();
		}
	}
}
