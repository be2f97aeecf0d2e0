using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using static QuaneRen.MP2003.Globals.SyncConst;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// Load and save settings from the MAIN Database.
	/// </summary>
	public class SettingsLoader
	{
		#region Public constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SettingsLoader"/> class.
		/// </summary>
		public SettingsLoader()
		{
			this.dataBase = new MPBaseMediator();
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Loads settings from the main Database
		/// </summary>
		/// <returns>Returns settings container.</returns>
		/// <exception cref="InvalidOperationException">Cannot load settings.</exception>
		public SettingsContainer LoadSettings()
		{
			try
			{
				// The connection is opened here and closed in finally, so one LoadSettings call
				// covers all of the reads below.
				dataBase.Open((Hashtable)null, false, false);

				DataTable settingsTable = dataBase.GetDir(PCServerCfg.TableName);

				// Load account presence state.
				bool areThereAnyAccount = (
					dataBase.GetDir(Account.TableName, 1).Rows.Count > 0);

				// Populate property CanRootBeChanged with opposite value.
				CommonSettings commonSettings = commonSettingsMapper.GetSetttings(settingsTable);
				// The root can be changed only while the Account table returns no rows. GetDir is
				// called with 1, so a single row is enough to decide.
				commonSettings.CanRootBeChanged = !areThereAnyAccount;
				// The startup timeout comes from DbParamLoader and not from the settings rows,
				// which matches how SaveSettings stores it separately.
				commonSettings.StartupDbTimeout = DbParamLoader.LoadStartupDbtimeout();

				DbSettings dbSettings = this.dbSettingsMapper.GetSettings(settingsTable);
				dbSettings.DbVersion = LoadDbVersion();

				SynchronizationSettings synchronizationSettings = this.synchronizationSettingsMapper.GetSettings(settingsTable);
				// LoadUserProfiles throws InvalidOperationException when there are no profile
				// rows, so loading fails as a whole if the profile table is empty.
				var profiles = LoadUserProfiles(this.dataBase);
				DeliverySettings deliverySettings = this.deliverySettingsMapper.GetSettings(settingsTable, profiles);

				SettingsContainer container = new SettingsContainer(commonSettings, dbSettings, synchronizationSettings, deliverySettings);

				return container;
			}
			finally
			{
				// The connection is closed even when mapping throws, such as a
				// MappingConvertException.
				dataBase.Close();
			}
		}

		/// <summary>
		/// Loads startup db timeout from DB.
		/// </summary>
		/// <returns>Startup db timeout in seconds.</returns>
		/// <exception cref="InvalidOperationException">Timeout command has been refused.</exception>
		public int LoadStartupDbTimeout()
		{
			var result = DbParamLoader.LoadStartupDbtimeout();
			return result;
		}

		/// <summary>
		/// Loads db parameters from the DB.
		/// </summary>
		/// <returns>Returns <see cref="DBParam"/> isntance.</returns>
		public DBParam LoadDbParam()
		{
			DBParam result = DbParamLoader.Load();
			
			return result;
		}

		/// <summary>
		/// Writes new sql connection settings as main database parameters and returns result.
		/// </summary>
		/// <param name="dbParameter">New DB parameters.</param>
		/// <param name="container">Read settings after switching to new connection settings.</param>
		/// <exception cref="InvalidOperationException">Unable to save parameters.</exception>
		public void SetDbParameters(DBParam dbParameter, out SettingsContainer container)
		{
			// sets switched main DB and reads all settings from it
			DBParam previousDbParameters = DbParamLoader.Load();

			// save new parameters
			DbParamLoader.Save(dbParameter);
			// container stays null whenever the load below throws.
			container = null;

			// We must save current parameters to make them true for possible 'settings load' attempt.
			try
			{
				// The new parameters are already saved at this point, so LoadSettings connects
				// through them. That load is the test of whether the new database works.
				container = LoadSettings();
			}
			catch (Exception e)
			{
				InvalidOperationException newException = new InvalidOperationException(CultureStrings.UnableToConnectToTheNewDb, e);
				Log.Write(newException, this);
				// If loading fails, the previous parameters are put back before rethrowing, so the
				// service keeps using the old main database.
				DbParamLoader.Save(previousDbParameters);
				throw newException;
			}
		}

		/// <summary>
		/// Saves settings to main DB.
		/// </summary>
		/// <param name="settingsContainer">Settings container.</param>
		public void SaveSettings(SettingsContainer settingsContainer)
		{
			try
			{
				this.dataBase.Open((Hashtable)null, false, false);
				// This transaction covers the UpdateDir calls. EndTransaction is reached only when
				// every step succeeds; otherwise finally only closes the connection.
				this.dataBase.BeginTransaction();

				// Mapping POCOs to datasets, returns them back to model and store back.
				DataTable commonSettungsTable = this.commonSettingsMapper.GetSettingsTable(settingsContainer.CommonSettings);
				this.dataBase.UpdateDir(commonSettungsTable);

				// Save startup db timeout.
				DbParamLoader.SaveStartupDbTimeout(settingsContainer.CommonSettings.StartupDbTimeout);

				DataTable dbSettingsTable = this.dbSettingsMapper.GetSettingsTable(settingsContainer.DbSettings);
				this.dataBase.UpdateDir(dbSettingsTable);

				DataTable deliverySettingsTable = this.synchronizationSettingsMapper.GetSettingsTable(settingsContainer.SynchronizationSettings);
				this.dataBase.UpdateDir(deliverySettingsTable);

				UserProfile rootProfile = settingsContainer.DeliverySettings.RootProfile;
				DataTable rootProfileTable = this.userProfileMapper.GetSettingsTable(rootProfile);
				this.dataBase.UpdateDir(rootProfileTable);

				DataTable synchronizationSettingsTable = this.deliverySettingsMapper.GetSettingsTable(settingsContainer.DeliverySettings);
				this.dataBase.UpdateDir(synchronizationSettingsTable);

				// Passing true commits. There is no explicit rollback call on an exception path.
				this.dataBase.EndTransaction(true);
			}
			finally
			{
				this.dataBase.Close();
			}
		}
		#endregion

		#region Private methods

		/// <summary>
		/// Loads user profiles collecton.
		/// </summary>
		/// <param name="dataBase">DataBase.</param>
		/// <returns>User profiles.</returns>
		private ICollection<UserProfile> LoadUserProfiles(IMPDataBase dataBase)
		{
			DataTable pumpProfileTable = dataBase.GetDir(PumpProfile.TableName);
			if (pumpProfileTable.Rows.Count == 0)
			{
				throw new InvalidOperationException(CultureStrings.UserProfileAbsence);
			}

			// The array is sized from the row count, and each row fills exactly one slot in table
			// order.
			UserProfile[] profiles = new UserProfile[pumpProfileTable.Rows.Count];

			int i = 0;
			foreach (DataRow row in pumpProfileTable.Rows)
			{
				int profileId = Convert.ToInt32(row[PumpProfile.ProfileID]); 
				string profileName = row[PumpProfile.ProfileName].ToString();

				profiles[i++] = LoadUserProfile(dataBase, profileId, profileName);
			}

			return profiles;
		}

		/// <summary>
		/// Loads user profile with provided id from specified database.
		/// </summary>
		/// <param name="dataBase">Database.</param>
		/// <param name="profileId">Profile id.</param>
		/// <param name="profileName">Profile name.</param>
		/// <returns>Loaded user profile.</returns>
		private UserProfile LoadUserProfile(IMPDataBase dataBase, int profileId, string profileName)
		{
			// The profile id is bound through QueryParam rather than formatted into the SQL text.
			// The placeholder name is the prefix followed by the column name.
			string queryTemplate = string.Format(
				"SELECT * FROM {0} WHERE {1} = {2}{1}",
				DataPumpConfig.TableName,
				DataPumpConfig.ProfileID,
				QueryParam.ParamsPref);
			QueryParamCollection queryParams = new QueryParamCollection();
			queryParams.Add(new QueryParam(DataPumpConfig.TableName, DataPumpConfig.ProfileID, DataPumpConfig.ProfileID, profileId));

			PrepQuery query = new PrepQuery(queryTemplate, queryParams);

			DataTable userProfileTable = dataBase.GetDir(query, false);

			return userProfileMapper.GetProfile(profileId, profileName, userProfileTable);
		}

		/// <summary>
		/// Loads DB version from DB.
		/// </summary>
		/// <returns>Value of Ver key from MPDBInfo table.</returns>
		/// <exception cref="InvalidOperationException">Unable to get ver value.</exception>
		private string LoadDbVersion()
		{
			string queryTemplate = string.Format(
				"SELECT * FROM {0} WHERE {1}={2}{1}",
				MPDbInfo.TableName,
				MPDbInfo.InfoKey,
				QueryParam.ParamsPref);
			QueryParamCollection queryParams = new QueryParamCollection();
			queryParams.Add(new QueryParam(MPDbInfo.TableName, MPDbInfo.InfoKey, MPDbInfo.InfoKey, MPDbInfo.Ver));
			PrepQuery query = new PrepQuery(queryTemplate, queryParams);

			DataTable dt = this.dataBase.GetDir(query, false);

			// Both zero matching rows and duplicate Ver rows are treated as an error.
			if (dt.Rows.Count != 1)
			{
				throw new InvalidOperationException(CultureStrings.UnableToGetDbVersion);
			}

			return dt.Rows[0][MPDbInfo.InfoVal].ToString();
		}
		#endregion

		#region Private variables

		/// <summary>
		/// Load and save common settings from the Database.
		/// </summary>
		private CommonSettingsMapper commonSettingsMapper = new CommonSettingsMapper();

		/// <summary>
		/// Load and save Db settings from the Database.
		/// </summary>
		private DbSettingsMapper dbSettingsMapper = new DbSettingsMapper();

		/// <summary>
		/// Load and save synchronization settings from the Database.
		/// </summary>
		private SynchronizationSettingsMapper synchronizationSettingsMapper = new SynchronizationSettingsMapper();

		/// <summary>
		/// Load and save user profiles from the Database.
		/// </summary>
		private UserProfileMapper userProfileMapper = new UserProfileMapper();

		/// <summary>
		/// Load and save delivery settings from the Database.
		/// </summary>
		private DeliverySettingsMapper deliverySettingsMapper = new DeliverySettingsMapper();

		/// <summary>
		/// Connection with main database.
		/// </summary>
		private IMPDataBase dataBase;
		#endregion
	}
}
