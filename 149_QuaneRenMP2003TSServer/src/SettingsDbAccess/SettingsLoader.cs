/*
 * Loads the whole settings set from the database into a SettingsContainer and writes it back,
 * keeping a copy of the last loaded or saved settings in CurrentSettings. Each public database
 * method opens the connection, works through the mappers and SettingsDbExecutor, and closes the
 * connection in a finally block. Only SaveSettings wraps its writes in a transaction. The device
 * configuration table is read once and shared by the common, database, delivery and service
 * mappers, while user profiles come from their own tables with one query per profile. Connection
 * parameters are handled through DbParamLoader, and SetDbParameters saves the old ones back when
 * loading from the new database fails.
 */
using System;
using System.Collections.Generic;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
    public class SettingsLoader
	{
		/// <summary>
		/// Created once in the constructor and then opened and closed by each public database
		/// method.
		/// </summary>
		private IMPDataBase dataBase;

        private CommonSettingsMapper commonSettingsMapper = new CommonSettingsMapper();
        private DbSettingsMapper dbSettingsMapper = new DbSettingsMapper();
        private UserProfileMapper userProfileMapper = new UserProfileMapper();
        private DeliverySettingsMapper deliverySettingsMapper = new DeliverySettingsMapper();
        private ServiceSettingsMapper serviceSettingsMapper = new ServiceSettingsMapper();

        private SettingsDbExecutor dbExecutor = new SettingsDbExecutor();

		/// <summary>
		/// This instance is never replaced. LoadSettings and SaveSettings pass it to CloneTo after
		/// their work succeeds.
		/// </summary>
		private SettingsContainer currentSettings = new SettingsContainer();

        public SettingsLoader()
		{
			dataBase = new MPBaseMediator();
		}

        public SettingsContainer CurrentSettings
        {
            get
            {
                return this.currentSettings;
            }
        }

		public SettingsContainer LoadSettings()
		{
            try
            {
                dataBase.Open(null, false, false);

                DataTable mpDeviceConf = dataBase.GetDir(SyncConst.TSServerCfg.TableName);
                DataTable saParams = dataBase.GetDir(SyncConst.SAreaClientConfig.TableName);

                var commonSettings = this.commonSettingsMapper.GetSetttings(mpDeviceConf, saParams);
                // The startup timeout comes from DbParamLoader, not from the configuration table.
                commonSettings.StartupDbTimeout = DbParamLoader.LoadStartupDbtimeout();
                
                int? cashProfileId = commonSettings.CashProfileId;
                // A stored cash profile id with no matching profile that is not deleted becomes
                // null in the returned settings. The database is not changed here.
                if (cashProfileId.HasValue && !dbExecutor.CheckChashProfileId(dataBase, commonSettings.CashProfileId))
                    commonSettings.CashProfileId = null;

                DbSettings dbSettings = this.dbSettingsMapper.GetSettings(mpDeviceConf);
                // Throws InvalidOperationException unless exactly one version row exists, which
                // stops the whole load.
                dbSettings.DbVersion = dbExecutor.LoadDbVersion(dataBase);

                ICollection<UserProfile> userProfiles = this.LoadUserProfiles(dataBase);
                // Profiles are loaded first because the delivery mapper takes them as input.
                DeliverySettings deliverySettings = this.deliverySettingsMapper.GetSettings(mpDeviceConf, userProfiles);

                ServiceSettings serviceSettings = serviceSettingsMapper.GetSetttings(mpDeviceConf);

                SettingsContainer settings = new SettingsContainer(commonSettings, dbSettings, deliverySettings, 
                    serviceSettings);
                // Reached only when every step succeeded, so a failed load never gets to CloneTo.
                settings.CloneTo(this.currentSettings);

                return settings;
            }
            finally
            {
                dataBase.Close();
            }
		}

		public int LoadStartupDbTimeout()
		{
            return DbParamLoader.LoadStartupDbtimeout();
		}

        public DBParam LoadDbParam()
        {
            return DbParamLoader.Load();
        }

        public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
        {
            // The current parameters are read before the new ones are saved, so they can be
            // restored if the load fails.
            DBParam oldDbParam = DbParamLoader.Load();
            DbParamLoader.Save(dbParameter);
            container = null;
            try
            {
                // Loading the full settings serves as the connection test, so any failure in it,
                // even a bad setting value, counts as failure to use the new database.
                container = this.LoadSettings();
            }
            catch(Exception exception)
            {
                Exception newException = new InvalidOperationException(CultureStrings.UnableToConnectToTheNewDb, exception);
                Log.Write(newException, this);

                // Saves the old parameters back before rethrowing the wrapped exception, which is
                // also logged.
                DbParamLoader.Save(oldDbParam);

                throw newException;
            }
        }

        public void SaveSettings(SettingsContainer settingsContainer)
		{
            try
            {
                dataBase.Open(null, false, false);

                // The writes below run on the same open connection inside this transaction.
                dataBase.BeginTransaction();

                DataTable globalParams = commonSettingsMapper.GetSettingsTable(settingsContainer.CommonSettings);
                dataBase.UpdateDir(globalParams);
                
                dbExecutor.SaveSalePlaceId(dataBase, settingsContainer.CommonSettings.SAreaId);
                // Written through DbParamLoader right away, before the commit below.
                DbParamLoader.SaveStartupDbTimeout(settingsContainer.CommonSettings.StartupDbTimeout);

                DataTable dbConfigTable = dbSettingsMapper.GetSettingsTable(settingsContainer.DbSettings);
                dataBase.UpdateDir(dbConfigTable);

                UserProfile rootProfile = settingsContainer.DeliverySettings.RootProfile;
                DataTable userProfileTable = userProfileMapper.GetSettingsTable(rootProfile);
                dataBase.UpdateDir(userProfileTable);

                DataTable deliveryTable = deliverySettingsMapper.GetSettingsTable(settingsContainer.DeliverySettings);
                dataBase.UpdateDir(deliveryTable);

                DataTable serviceTable = serviceSettingsMapper.GetSettingsTable(settingsContainer.ServiceSettings);
                dataBase.UpdateDir(serviceTable);

                settingsContainer.CloneTo(this.currentSettings);

                // Reached only when every write succeeded. An exception skips it and goes straight
                // to Close.
                dataBase.EndTransaction(true);
            }
            finally
            {
                dataBase.Close();
            }
		}

        public IDictionary<int, string> GetCashDeskProfiles()
        {
            try
            {
                dataBase.Open(null, false, false);

                return dbExecutor.GetCashProfiles(dataBase);
            }
            finally
            {
                dataBase.Close();
            }
        }

        private ICollection<UserProfile> LoadUserProfiles(IMPDataBase dataBase)
        {
            // An empty profile table is an error, so the load fails instead of continuing with no
            // profiles.
            DataTable userProfileRowDir = dataBase.GetDir(SyncConst.PumpProfile.TableName);
            if (userProfileRowDir.Rows.Count == 0)
                throw new InvalidOperationException(CultureStrings.UserProfileAbsence);

            // The array is sized to the row count, and index fills it in row order.
            UserProfile[] userProfiles = new UserProfile[userProfileRowDir.Rows.Count];
            int index = 0;
            foreach (DataRow profileRow in userProfileRowDir.Rows)
            {
                int profileId = Convert.ToInt32(profileRow[SyncConst.PumpProfile.ProfileID]);
                string profileName = profileRow[SyncConst.PumpProfile.ProfileName].ToString();

                userProfiles[index++] = this.LoadUserProfile(dataBase, profileId, profileName);
            }
            return userProfiles;
        }

        private UserProfile LoadUserProfile(IMPDataBase dataBase, int profileId, string profileName)
        {
            // One query per profile, selecting that profile's configuration rows by ProfileID for
            // the mapper.
            string sqlText = String.Format("SELECT * FROM {0} WHERE {1} = {2}{1}", SyncConst.DataPumpConfig.TableName, SyncConst.DataPumpConfig.ProfileID, 
                QueryParam.ParamsPref);
            QueryParamCollection queryParams = new QueryParamCollection();
            queryParams.Add(new QueryParam(SyncConst.DataPumpConfig.TableName, SyncConst.DataPumpConfig.ProfileID, 
                SyncConst.DataPumpConfig.ProfileID, profileId));

            PrepQuery sqlParam = new PrepQuery(sqlText, queryParams);
            DataTable dataTable = dataBase.GetDir(sqlParam, false);

            return this.userProfileMapper.GetProfile(profileId, profileName, dataTable);
        }
	}
}
