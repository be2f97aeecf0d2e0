/*
 * Entry point to the settings: the constructor makes sure the settings file exists, and each
 * operation then opens a fresh database mediator, does one job through MDSSettings and closes the
 * mediator in finally. Database connection settings go to and from the file through DBSettings,
 * while the remaining settings go to and from the database.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
    public sealed class SettingsManager
    {
        private MDSSettings settings;

        /// <summary>
        /// A null or empty path throws, but a failure during file setup is only logged, so the
        /// manager is still built.
        /// </summary>
        public SettingsManager(string settingsFileFullName)
        {
            if (string.IsNullOrEmpty(settingsFileFullName))
                throw new ArgumentNullException("settingsFileFullName");

            try
            {
                FileSettings.Init(settingsFileFullName);

                // Default database settings are written only when the file doesn't exist yet, so
                // an existing file is never overwritten here.
                if (!System.IO.File.Exists(settingsFileFullName))
                    DataBaseSettings.SaveDefaultSettings();
            }
            catch (Exception ex)
            {
                Log.Write(ex, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Error));
            }

            settings = new MDSSettings();
        }

        public MDSSettings Settings
        {
            get { return settings; }
        }

        public bool CheckFileSettings()
        {
            return FileSettings.IsSettingsExist();
        }

        public void LoadFileSettings()
        {
            settings.DBSettings.LoadFromFile();
        }

        public void SaveFileSettings()
        {
            settings.DBSettings.SaveToFile();
        }

        /// <summary>
        /// The save runs in a transaction; on success EndTransaction(true) runs first, and the
        /// finally block then calls EndTransaction(false) and closes the mediator on every path.
        /// </summary>
        public void SaveSettings()
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(null, true, false);

            helper.BeginTransaction();
            try
            {
                settings.SaveSettings(helper);
                helper.EndTransaction(true);
            }
            finally
            {
                helper.EndTransaction(false);
                helper.Close();
            }
        }

        public void LoadSettings()
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(null, true, false);

            try
            {
                settings.LoadSettings(helper);
            }
            finally
            {
                helper.Close();
            }
        }

        /// <summary>
        /// Unlike load and save, this opens the mediator with the parameter table from DBSettings
        /// rather than null.
        /// </summary>
        public void UpdateConnections()
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(settings.DBSettings.GetHashtable(), true, false);

            try
            {
                settings.Connections.UpdateConnections(helper);
            }
            finally
            {
                helper.Close();
            }
        }

        public void UpdateClients()
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(settings.DBSettings.GetHashtable(), true, false);

            try
            {
                settings.ClientList.UpdateClients(helper);
            }
            finally
            {
                helper.Close();
            }
        }

        /// <summary>
        /// True only when the database's base system type equals MDSSettings.SystemType, PDAServer.
        /// </summary>
        public static bool CheckDatabase()
        {
            MPBaseMediator dba = new MPBaseMediator();
            dba.Open(null, true, false);

            try
            {
                return DBUpdater.GetBaseSystemType(dba) == MDSSettings.SystemType;
            }
            finally
            {
                dba.Close();
            }
        }

        /// <summary>
        /// Passes the RDMS name and the database's base version into DBSettings.
        /// </summary>
        public void LoadDBParameters()
        {
            MPBaseMediator helper = new MPBaseMediator();
            helper.Open(null, true, false);

            try
            {
                settings.DBSettings.SetStringDBInternalParameters(helper.GetRDMSName(), DBUpdater.GetBaseVersion(helper));
            }
            finally
            {
                helper.Close();
            }
        }
    }
}
