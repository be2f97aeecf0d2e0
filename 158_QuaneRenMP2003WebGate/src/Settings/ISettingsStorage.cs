using System;

namespace QuaneRen.MP2003.WebGate.Settings {
	/// <summary>
	/// Persists serialized plugin settings together with the version they were written by.
	/// </summary>
	public interface ISettingsStorage {
		/// <summary>
		/// загружает настройки
		/// </summary>
		/// <param name="version">версия настроек</param>
		/// <param name="pluginId">имя плагина</param>
		/// <param name="settingsData">настройки в сериализованом  формате</param>
		bool LoadSettings(string pluginId, out Version version, out string settingsData);
		/// <summary>
		/// сохраняет настройки
		/// </summary>
		/// <param name="version">версия настроек</param>
		/// <param name="pluginId">имя плагина</param>
		/// <param name="settingsData">настройки в сериализованом  формате</param>

		void SaveSettings(string pluginId, Version version, string settingsData);
	}
}
