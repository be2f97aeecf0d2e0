using System;

namespace QuaneRen.MP2003.WebGate.Settings {
	/// <summary>
	/// Implemented by a plugin whose settings are kept versioned; T is the settings type.
	/// </summary>
	public interface ISettingsConsumer<T> {
		/// <summary>
		/// версия настроек плагина
		/// </summary>
		Version Version { get; }
		/// <summary>
		/// Id плагина - должно совпадать с одним из допустимых ID нестандартного плагина
		/// </summary>
		string PluginId { get; }
		/// <summary>
		/// конвертирование настроек плагина в случае их устаревания
		/// </summary>
		bool Convert(Version currentVersion, out T settingsDataSet);
		/// <summary>
		/// настройки плагина, используемые по умолчанию
		/// </summary>
		T DefaultSettings { get; }
	}
}
