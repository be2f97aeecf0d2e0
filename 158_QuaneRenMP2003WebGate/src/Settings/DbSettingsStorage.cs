/*
 * Stores each plugin's serialized settings and version string as a row of one database table keyed
 * by plugin id. The table and column names come from SyncConst through a static constructor, and
 * each instance builds its select, update and insert queries from them. LoadSettings reads the
 * first matching row, and SaveSettings updates when a row is known to exist and inserts otherwise,
 * using the wasLoaded flag that LoadSettings maintains.
 */
using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Settings
{
	public class DbSettingsStorage: ISettingsStorage
	{
		private readonly static string tableName;
		private readonly static string pluginIdFieldName;
		private readonly static string versionFieldName;
		private readonly static string settingsDataFieldName;

		static DbSettingsStorage()
		{
			tableName = SyncConst.WGPluginSettings.TableName;
			pluginIdFieldName = SyncConst.WGPluginSettings.PluginIdFieldName;
			versionFieldName = SyncConst.WGPluginSettings.VersionFieldName;
			settingsDataFieldName = SyncConst.WGPluginSettings.SettingsDataFieldName;
		}

		/// <summary>
		/// These instance initializers call static builders that read the name fields; the static
		/// constructor has run before any instance is created, so the names are already set.
		/// </summary>
		private  PrepQuery
			selectSettingsQuery = CreateSelectQuery(),
			updateSettingsQuery = CreateUpdateQuery(),
			insertSettingsQuery = CreateInsertQuery();

		private IMPDataBase dataBase;

		public DbSettingsStorage(IMPDataBase eDataBase)
		{
			this.dataBase = eDataBase;
		}

		#region ISettingsStorage Members

		/// <summary>
		/// True after the latest LoadSettings found a row, false after it found none; SaveSettings
		/// uses it to skip its own lookup.
		/// </summary>
		private bool wasLoaded = false;

		public virtual bool LoadSettings(string pluginId, out Version version, out string settingsData)
		{
			version = null;
			settingsData = null;
			this.selectSettingsQuery.Parameters.SetValue(pluginIdFieldName, pluginId);
			DataTable dt = this.dataBase.GetDir(this.selectSettingsQuery, false);
			// With no row both out values stay null, and false tells the caller to fall back, as
			// the controller does by saving defaults.
			if (dt.Rows.Count < 1)
			{
				this.wasLoaded = false;
				return false;
			}
			else
			{
				try
				{
					// The version is stored as text such as "1.2"; a DBNull or malformed value
					// makes the cast or the Version constructor throw, which is logged and
					// rethrown as FormatException carrying the raw text, or an empty string for
					// DBNull.
					version = new Version((string)dt.Rows[0][versionFieldName]);
				}
				catch (Exception ex)
				{
					string str = string.Format(SettingsStrings.VersionConvertingError, 
						((dt.Rows[0][versionFieldName] != DBNull.Value) ? (string)dt.Rows[0][versionFieldName] : string.Empty),
						pluginId);
					Log.Write(str, Log.MessageType.Error, this);
					throw new FormatException(str, ex);
				}
				// Only the first row is read; any further rows with the same id are ignored.
				settingsData = (string)dt.Rows[0][settingsDataFieldName];
				this.wasLoaded = true;
				return true;
			}
		}

		public virtual void SaveSettings(string pluginId, Version version, string settingsData)
		{
			// The database object must also implement IMPDbCommandExecuter, or this cast throws
			// InvalidCastException.
			IMPDbCommandExecuter dbSExecuter  = (IMPDbCommandExecuter)this.dataBase;
			//если этого плагина в базе еще нет -  создаем запись в базе
			string tmpSettingsData;
			Version tmpVersion;
			// If a row was already seen, no query runs; otherwise LoadSettings checks for the row
			// and, when it finds one, also sets wasLoaded.
			if (this.wasLoaded || this.LoadSettings(pluginId, out tmpVersion, out tmpSettingsData))
			{
				this.updateSettingsQuery.Parameters.SetValue(pluginIdFieldName, pluginId);
				this.updateSettingsQuery.Parameters.SetValue(versionFieldName, version.ToString());
				this.updateSettingsQuery.Parameters.SetValue(settingsDataFieldName, settingsData);
				dbSExecuter.ExecuteNonQuery(this.updateSettingsQuery);
			}
			else
			{
				this.insertSettingsQuery.Parameters.SetValue(pluginIdFieldName, pluginId);
				this.insertSettingsQuery.Parameters.SetValue(versionFieldName, version.ToString());
				this.insertSettingsQuery.Parameters.SetValue(settingsDataFieldName, settingsData);
				dbSExecuter.ExecuteNonQuery(this.insertSettingsQuery);
			}
		}
		#endregion

		#region методы полготовки запросов
		private static PrepQuery CreateSelectQuery()
		{
			//в таблице хранятся все настрйки плагинов
			//опредляем выборку записи из встройками заданного плагина
			QueryParamCollection qParams = new QueryParamCollection();
			// With parameter prefix P, column C and table T this gives SELECT * FROM T WHERE C=PC,
			// so each parameter is named by the prefix plus its column name.
			string query = string.Format("SELECT * FROM {2} WHERE {1}={0}{1} ",
				QueryParam.ParamsPref, pluginIdFieldName, tableName);
			qParams.Add(new QueryParam(tableName, pluginIdFieldName, pluginIdFieldName));
			return new PrepQuery(query, qParams);
		}

		private static PrepQuery CreateUpdateQuery()
		{
			//сохраняем версию ПО и настройки для указанного плагина
			QueryParamCollection qParams = new QueryParamCollection();
			// Produces UPDATE T SET V = PV , S = PS WHERE C = PC on the same naming scheme, so
			// SaveSettings can set each value by column name.
			string query = string.Format("UPDATE {2} SET {3} = {0}{3} , {4} = {0}{4} WHERE {1} = {0}{1} ", QueryParam.ParamsPref, pluginIdFieldName, 
				tableName, versionFieldName, settingsDataFieldName);
			qParams.Add(new QueryParam(tableName, pluginIdFieldName, pluginIdFieldName));
			qParams.Add(new QueryParam(tableName, versionFieldName, versionFieldName));
			qParams.Add(new QueryParam(tableName, settingsDataFieldName, settingsDataFieldName));
			return new PrepQuery(query, qParams);
		}

		private static PrepQuery CreateInsertQuery()
		{
			//сохраняем настройки и информацию по версии плагина
			QueryParamCollection qParams = new QueryParamCollection();
			string query = string.Format("INSERT INTO {1} ({2}, {3}, {4}) VALUES ({0}{2}, {0}{3}, {0}{4})",
				QueryParam.ParamsPref, tableName, pluginIdFieldName, versionFieldName, settingsDataFieldName);
			qParams.Add(new QueryParam(tableName, pluginIdFieldName, pluginIdFieldName));
			qParams.Add(new QueryParam(tableName, versionFieldName, versionFieldName));
			qParams.Add(new QueryParam(tableName, settingsDataFieldName, settingsDataFieldName));
			return new PrepQuery(query, qParams);
		}
		#endregion
	}
}
