/*
 * Loads and saves the plugin settings through the database. Each call opens a new MPBaseMediator,
 * wraps it in a DbDataSetSettingsController together with the SettingsConsumer that identifies
 * this plugin, and lets SettingsMapper convert between the DataSet and MPCashDeskPluginSettings.
 * Any failure is logged and then rethrown unchanged.
 */
using System;

using QuaneRen.MP2003.Wrappers;
using QuaneRen.MP2003.WebGate.Settings;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.SettingsSupport;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.Settings
{
    internal class SettingsLoader
    {
        #region Public ctor

        public SettingsLoader()
        {
            mapper = new SettingsMapper();
            settingsConsumer = new SettingsConsumer();
        }

        #endregion

        #region Public methods
        public MPCashDeskPluginSettings LoadSettings()
        {
            try
            {
                DataProviders.IMPDataBase db = new DataProviders.MPBaseMediator();
                // The same Open(null, false, false) call is used for both loading and saving.
                db.Open(null, false, false);

                // Создание контроллера настроек плагина,
                // воспринимающая настройки в виде DataSet
                // из источника, представляющего БД.
                CommonSettingsController<System.Data.DataSet> settingsController =
                    new DbDataSetSettingsController(
                        settingsConsumer,
                        db);
                System.Data.DataSet dataSet = settingsController.LoadSettings();
                // Keys with no stored row keep the defaults of a new MPCashDeskPluginSettings.
                // Stored values that are out of range, such as a negative session count, throw
                // from GetSettings.
                return mapper.GetSettings(dataSet);
            }
            catch (Exception x)
            {
                // The error is logged, and the bare throw rethrows the original exception with its
                // stack trace intact, so callers still have to handle it.
                QuaneRen.Globals.Log.Write(x, x);
                throw;
            }
        }

        public void SaveSettings(MPCashDeskPluginSettings settings)
        {
            // The null check comes before the try block, so this exception is thrown without being
            // logged.
            if (settings == null)
                throw new ArgumentNullException("settings");
            try
            {
                DataProviders.IMPDataBase db = new DataProviders.MPBaseMediator();
                db.Open(null, false, false);

                CommonSettingsController<System.Data.DataSet> settingsController =
                    new DbDataSetSettingsController(
                        settingsConsumer,
                        db);
                // The whole settings object is written as one DataSet with one row for each key
                // that CreateSettingsDataSet writes.
                System.Data.DataSet dataSet = mapper.CreateSettingsDataSet(settings);
                settingsController.SaveSettings(dataSet);
            }
            catch (Exception x)
            {
                QuaneRen.Globals.Log.Write(x, x);
                throw;
            }
        }
        #endregion

        #region Private fields
        private SettingsMapper mapper;
        private SettingsConsumer settingsConsumer;
        #endregion
    }
}
