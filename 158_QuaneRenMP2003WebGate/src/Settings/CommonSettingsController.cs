/*
 * Keeps one plugin's settings cached in memory and in step with an ISettingsStorage. Subclasses
 * supply the storage and the string serialization, and the consumer supplies the plugin id,
 * current version, defaults and conversion of older data. The Settings and SettingsData getters
 * load lazily through LoadSettings, which deserializes stored data, converts it when the versions
 * differ, or stores defaults when nothing is stored. Every write goes through SaveSettings, which
 * refreshes both cached fields, and failures are logged and rethrown wrapped in WebGateException.
 */
using System;
using System.Text;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Settings {
	public abstract class CommonSettingsController<T> {
		protected ISettingsConsumer<T> settingsConsumer;
		/// <summary>
		/// Serialized form of the cached settings as last read from or written to storage; kept
		/// paired with the settings field.
		/// </summary>
		protected string settingsData;
		/// <summary>
		/// Cached settings; while null, the getters below call LoadSettings.
		/// </summary>
		protected T settings;

		protected abstract ISettingsStorage SettingsStorage { get; }

		/// <summary>
		/// сериализует настройки
		/// </summary>
		/// <param name="settingsToSerialize">сериализуемые настройки</param>
		/// <returns>строка, содержащая сериализованные настройки</returns>
		protected abstract string SerializeSettings(T settingsToSerialize);

		/// <summary>
		/// десериализует настройки
		/// </summary>
		/// <param name="settingsString">строка, содержащая сериализованные настройки</param>
		/// <returns>десериализованные настройки</returns>
		protected abstract T DeserializeSettings(string settingsString);
		#region Инициализация
		public CommonSettingsController(ISettingsConsumer<T> eSettingsConsumer) {
			this.settingsConsumer = eSettingsConsumer;
			// Both id and version are required because every storage call and the version check in
			// LoadSettings use them.
			if (this.settingsConsumer.PluginId == null) {
				throw new ArgumentNullException("settingsConsumer.PluginId");
			}

			if (this.settingsConsumer.Version == null) {
				throw new ArgumentNullException("settingsConsumer.Version");
			}
		}
		#endregion


		/// <summary>
		/// Текущие сохраненные настройки плагина
		/// </summary>
		public T Settings {
			get {
				// Once loaded, later reads return the cache without touching storage.
				if (this.settings == null) {
					this.LoadSettings();
				}
				return this.settings;
			}
		}

		public string SettingsData {
			get {
				// Tests settings rather than settingsData because LoadSettings fills both
				// together.
				if (this.settings == null) {
					this.LoadSettings();
				}
				return this.settingsData;
			}
		}

		public string PluginId {
			get { return settingsConsumer.PluginId; }
		}

		public Version Version {
			get { return settingsConsumer.Version; }
		}

		#region IWebGatePluginSettings Members
		/// <summary>
		/// Возвращает текущие сохраненные настройки плагина
		/// </summary>
		/// <returns>текущие сохраненные настройки плагина</returns>
		public virtual T LoadSettings() {
			Version version;
			try {
				// A false result means no stored record, so the defaults are written, and
				// SaveSettings makes them the cached settings returned here.
				if (!this.SettingsStorage.LoadSettings(this.settingsConsumer.PluginId,
						out version, out this.settingsData))
				{
					Log.Write(string.Format(SettingsStrings.DefaultSettingsSaving, this.settingsConsumer.PluginId),
						Log.MessageType.Warning, this);
					SaveSettings(this.settingsConsumer.DefaultSettings);
					return this.settings;
				}
			}
			catch(Exception ex) {
				WebGateException newEx = 
					new WebGateException(string.Format(SettingsStrings.SettingsLoadingError, 
					this.settingsConsumer.PluginId), ex);
				Log.Write(newEx,Log.MessageType.Error, this);
				throw newEx;
			}

			// Version comparison is by components: stored 1.0 with a consumer at 1.1 takes this
			// branch, Convert(1.0, ...) runs, and the result is saved under 1.1, so the next load
			// deserializes directly.
			if (this.settingsConsumer.Version != version) {
				T convertedSettings;
				// правила конвертирования устаревших настроек плагина 
				try {
					// False means no conversion rule applies, so the defaults replace the old
					// data.
					if (!this.settingsConsumer.Convert(version, out convertedSettings)) {
						convertedSettings = this.settingsConsumer.DefaultSettings;
					}
				}
				catch (Exception ex) {
					WebGateException newEx = 
						new WebGateException(string.Format(SettingsStrings.VersionConvertingError,
						this.settingsConsumer.PluginId, version, this.settingsConsumer.Version),
						ex);
					Log.Write(newEx, Log.MessageType.Error, this);
					throw newEx;
				}
				this.SaveSettings(convertedSettings);
			}
			else {
				try {
					this.settings = this.DeserializeSettings(this.settingsData);
				}
				catch (Exception ex) {
					WebGateException newEx = 
						new WebGateException(string.Format(SettingsStrings.DeserializingError,
						this.settingsConsumer.PluginId), ex);
					Log.Write(newEx, Log.MessageType.Error, this);
					throw newEx;
				}				
			}
			return this.settings;
		}

		/// <summary>
		/// Сохраняет настройки плагина
		/// </summary>
		/// <param name="settingsToSave">сохраняемые настройки</param>
		public virtual void SaveSettings(T settingsToSave) {
			if (settingsToSave == null) {
				throw new ArgumentNullException("settingsToSave");
			}
			string dataToSave;
			try {
				dataToSave = this.SerializeSettings(settingsToSave);
			}
			catch(Exception ex) {
				WebGateException newEx = new WebGateException(
					string.Format(SettingsStrings.SerializingError, this.settingsConsumer.PluginId),
					ex);
				Log.Write(newEx, Log.MessageType.Error, this);
				throw newEx;
			}
			try {
				this.SettingsStorage.SaveSettings(this.settingsConsumer.PluginId,
					this.settingsConsumer.Version, dataToSave);
			}
			catch (Exception ex) {
				WebGateException newEx = new WebGateException(
					string.Format(SettingsStrings.SettingsSavingError, this.settingsConsumer.PluginId), ex);
				Log.Write(newEx, Log.MessageType.Error, this);
				throw newEx;
			}
			// The cache changes only after serialization and storage both succeed, so a failure
			// keeps the previous settings and data.
			this.settings = settingsToSave;
			this.settingsData = dataToSave;
		}
		#endregion
	}
}
