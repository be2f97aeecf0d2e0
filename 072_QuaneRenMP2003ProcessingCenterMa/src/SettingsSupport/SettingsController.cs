/*
 * Keeps the management console's monitor settings and its list of saved server connections.
 * Monitor settings are read once through FileSettings into a cached MonitorSettings object, which
 * is handed out only as clones. They are written back when the settings dialog is confirmed.
 * Connections live in a separate XML file next to the executable: every read reloads that file
 * into a ConnectionsDataSet, and every write replaces the whole file. Initialize prepares the
 * settings file through the base class and then the connections file. Most failures are shown to
 * the user as error messages rather than thrown; TryLoadConnections and SaveEmtyConnections let
 * exceptions through.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Forms;

using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ApplicationLayer;
using QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport;
using static QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.ApplicationLayer.ServicesHelper;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ManagmentConsole.SettingsSupport
{
    #region SettingsController class

	/// <summary>
	/// Controls all settings in the Managment Console
	/// </summary>
	internal class SettingsController : SettingsFileInitializer
    {
        #region Constants

        /// <summary>
        /// Keys under which each value is stored in the settings file. LoadSettings and
        /// SaveSettings must use the same key for a value to round-trip.
        /// </summary>
        private static readonly string useBlocking	= "UseBlocking";
		private static readonly string authenticationBlockingTime = "AuthenticationBlockingTime";
		private static readonly string wrongAuthenticationAttemptsLimit = "WrongAuthenticationAttemptsLimit";
		private static readonly string idleMonitoringPeriod = "IdleMonitoringPeriod";
		private static readonly string idlePeriodLimit = "IdlePeriodLimit";
		private static readonly string password	= "Password";
		private static readonly string remoteTimeout = "RemotingTimeout";

        /// <summary>
        /// Combined with the executable's directory in ConnectionsFilePath to give the connections
        /// file location.
        /// </summary>
        public static readonly string connectionsFileName = "Connections.xml";

		#endregion

		#region Fields

		/// <summary>
		/// Null until the MonitorSettings getter first loads it. After that it is the only cached
		/// copy, and callers only ever get clones of it.
		/// </summary>
		private MonitorSettings	currentSettings;

		#endregion

		#region Constructor

		/// <summary>
		/// The base class is given the settings file name; the connections file is handled
		/// separately.
		/// </summary>
		public SettingsController() : base("ManagmentConsole.xml")
		{
		}

		#endregion

		#region SettingsFileInitializer members

		public override void Initialize()
		{
			// The settings file is initialized before the connections file.
			base.Initialize();

			// Initializing connections data file.
			ConnectionsFileInitializer connectionsFileInitializer = new ConnectionsFileInitializer(this);
			connectionsFileInitializer.Initialize();
		}

		#endregion

		#region SetSettings method

		/// <summary>
		/// Shows the SettingsForm
		/// to set current settings.
		/// If settings are changed
		/// them will be saved to the
		/// file.
		/// </summary>
		public bool SetSettings()
		{
			// Reading the getter loads currentSettings if needed, so it is non-null when CloneTo
			// writes into it below. The dialog edits a copy, so a cancelled dialog leaves the
			// cache unchanged.
			MonitorSettings clonedSettings = (MonitorSettings)MonitorSettings.Clone();

			//Show settings dialog.
			if (SettingsForm.SetSettings(clonedSettings))
			{
				//Save changes.
				clonedSettings.CloneTo(currentSettings);
				// The cache is updated first, then the same values are persisted.
				SaveSettings(currentSettings);
				return true;
			}

			return false;
		}

		#endregion

		#region Connections managment methods

		/// <summary>
		/// Raised only after the connections file has been rewritten without an exception.
		/// </summary>
		public event EventHandler LastConnectionSaved;
		/// <summary>
		/// Saves last connection to the
		/// file.
		/// </summary>
		public void SaveLastConnection(ConnectionInformation connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException("connection");
			}
			
			try
			{
				//Make all connections - not last
				//except this one.
				ConnectionsDataSet connectionsDataSet = this.LoadConnectionsDataSet();
				// Rows are matched by name. If two rows share a name, both become last. For
				// example, with rows "A" and "B" and a connection named "B", A is set to false,
				// and B is set to true with its system type updated.
				foreach (ConnectionsDataSet.ConnectionsDataTableRow row in connectionsDataSet.ConnectionsDataTable.Rows)
				{
                    // Так как коннекшены теперь не хранятся в памяти, то нужно сверять не ссылки на объекты, а то, что будет сохранено.
                    // В Last Connection пишется Connection Name.
					if (row.ConnectionName == connection.ConnectionName)
					{
						row.IsLast = true;
						// the type the server reported on connecting (ConnectionDriver): reopening it asks nothing
						row.SystemType = (int)connection.SystemType;
					}
					else
					{
						row.IsLast = false;
					}
				}

				// Rewrites the whole connections file with the updated flags.
				connectionsDataSet.WriteXml(ConnectionsFilePath);
				
				// Raising event.
				if (LastConnectionSaved != null)
				{
					LastConnectionSaved(this, EventArgs.Empty);
				}
			}
			catch (Exception ex)
			{
				// Errors from reading or writing the file, or from event handlers, are shown here
				// and not rethrown.
				MPMessage.ShowErrorEx(MainFormController.TopControl, CultureStrings.UnableToSaveConnection, ex);
			}
		}

		/// <summary>
		/// Loads all available
		/// connections
		/// </summary>
		public List<ConnectionInformation> LoadConnections()
		{
			List<ConnectionInformation> connections = new List<ConnectionInformation>();

			try
			{
				// On any failure the user sees an error and an empty list is returned. Callers
				// cannot tell a failure apart from having no saved connections.
				connections = TryLoadConnections();
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(MainFormController.TopControl, CultureStrings.UnableToLoadConnections, ex);

				return new List<ConnectionInformation>();
			}

			return connections;
		}
		/// <summary>
		/// Tryes to load connections
		/// Throws an exception if 
		/// unable to do this.
		/// </summary>
		public List<ConnectionInformation> TryLoadConnections()
		{
			List<ConnectionInformation> connectionInformations = new List<ConnectionInformation>();

			ConnectionsDataSet dataSet = LoadConnectionsDataSet();

			// Produces one ConnectionInformation per row, in the order the rows appear in the
			// file.
			foreach (ConnectionsDataSet.ConnectionsDataTableRow row in dataSet.ConnectionsDataTable.Rows)
			{
				connectionInformations.Add(CreateConnectionInformation(row));
			}

			return connectionInformations;
		}

		/// <summary>
		/// Saves all available
		/// connections
		/// </summary>
		public void SaveConnections(IList<ConnectionInformation> connections)
		{
			try
			{
				ConnectionInformation lastConnection = LastConnection;
				
				// Starts from an empty data set, so connections missing from the list are dropped
				// from the file. Each IsLast flag is written exactly as the caller set it.
				ConnectionsDataSet dataSet = new ConnectionsDataSet();

				foreach (ConnectionInformation connection in connections)
				{
					ConnectionsDataSet.ConnectionsDataTableRow row = (ConnectionsDataSet.ConnectionsDataTableRow)dataSet.ConnectionsDataTable.NewConnectionsDataTableRow();
					row.ConnectionName	= connection.ConnectionName;
					row.ServerAddress	= connection.ServerName;
					row.Port			= connection.Port;
					row.IsLast			= connection.IsLast;
					row.SystemType		= (int)connection.SystemType;

					dataSet.ConnectionsDataTable.Rows.Add(row);
				}

				dataSet.WriteXml(ConnectionsFilePath);
			}
			catch (Exception ex)
			{
				MPMessage.ShowErrorEx(MainFormController.TopControl, CultureStrings.UnableToSaveConnection, ex);
			}
		}

        public void SaveEmtyConnections()
        {
            // Overwrites the connections file with one that has no rows. Failures are not caught
            // here.
            ConnectionsDataSet dataSet = new ConnectionsDataSet();
            dataSet.WriteXml(ConnectionsFilePath);
        }

		#endregion

		#region Properties

		/// <summary>
		/// Gets current
		/// MonitorSettings
		/// object
		/// </summary>
		public MonitorSettings MonitorSettings
		{
			get
			{
				if (currentSettings == null)
				{
					currentSettings = LoadSettings();
				}
				
				// Every read returns a fresh clone, so changes made by callers never reach the
				// cache.
				return (MonitorSettings)currentSettings.Clone();
			}
		}
		/// <summary>
		/// Gets the last connection to the
		/// database
		/// </summary>
		public ConnectionInformation LastConnection
		{
			get
			{
				try
				{
					// Reloads the file on every access. The first connection flagged IsLast wins.
					// A load failure yields an empty list and therefore null.
					List<ConnectionInformation> savedConnections = LoadConnections();
					foreach (ConnectionInformation connection in savedConnections)
					{
						if (connection.IsLast)
						{
							return connection;
						}
					}
					return null;
				}
				catch
				{
					return null;
				}
			}
		}
		#endregion

		#region Settings saving and loading

		/// <summary>
		/// Loads settings. If unable
		/// to load - returns default settings.
		/// </summary>
		private MonitorSettings LoadSettings()
		{
			MonitorSettings defaultSettings = new MonitorSettings();

			MonitorSettings settings = new MonitorSettings();

			try
			{
				// Stored as an integer: 1 means true and any other value means false. The default
				// is 1 when the key is absent.
				settings.UseBlocking						= FileSettings.GetInt(useBlocking, 1) == 1 ? true : false;
				// Each missing value falls back to what a new MonitorSettings holds.
				settings.AuthenticationBlockingTime			= FileSettings.GetInt(authenticationBlockingTime, defaultSettings.AuthenticationBlockingTime);
				settings.WrongAuthenticationAttemptsLimit	= FileSettings.GetInt(wrongAuthenticationAttemptsLimit, defaultSettings.WrongAuthenticationAttemptsLimit);
				settings.IdleMonitoringPeriod				= FileSettings.GetInt(idleMonitoringPeriod, defaultSettings.IdleMonitoringPeriod);
				settings.IdlePeriodLimit					= FileSettings.GetInt(idlePeriodLimit, defaultSettings.IdlePeriodLimit);
				settings.Password							= FileSettings.GetString(password, defaultSettings.Password);
				settings.RemotingTimeout					= FileSettings.GetInt(remoteTimeout, defaultSettings.RemotingTimeout);
			}
			catch(Exception ex)
			{
				// On any failure, values read so far are discarded. The error is logged and shown,
				// defaults are written back to the file, and the defaults are returned.
				Log.Write(CultureStrings.UnableToLaodSetings, Log.MessageType.Error, this);
				MPMessage.ShowErrorEx(MainFormController.TopControl, CultureStrings.UnableToLaodSetings, ex);
				
				SaveSettings(defaultSettings);
				
				settings = defaultSettings;
			}
			
			return settings;
		}
		/// <summary>
		/// Saves settings to file
		/// </summary>
		private void SaveSettings(MonitorSettings settings)
		{
			if (settings == null)
			{
				throw new ArgumentNullException("settings");
			}

			// Reverses the mapping in LoadSettings: true becomes 1 and false becomes 0.
			FileSettings.SetParameter(useBlocking						, settings.UseBlocking == true ? 1 : 0);
			FileSettings.SetParameter(authenticationBlockingTime		, settings.AuthenticationBlockingTime);
			FileSettings.SetParameter(wrongAuthenticationAttemptsLimit	, settings.WrongAuthenticationAttemptsLimit);
			FileSettings.SetParameter(idleMonitoringPeriod				, settings.IdleMonitoringPeriod);
			FileSettings.SetParameter(idlePeriodLimit					, settings.IdlePeriodLimit);
			// The password is the only value written with the third argument set to true.
			FileSettings.SetParameter(password							, settings.Password, true);
			FileSettings.SetParameter(remoteTimeout						, settings.RemotingTimeout);
		}

		private ConnectionsDataSet LoadConnectionsDataSet()
		{
			ConnectionsDataSet connectionsDataSet = new ConnectionsDataSet();
			// ReadXml throws if the file is missing or unreadable. Callers either catch this or
			// let it propagate.
			connectionsDataSet.ReadXml(ConnectionsFilePath);
			return connectionsDataSet;
		}

		private string ConnectionsFilePath
		{
			get
			{
				// If the executable is in folder X, this yields X followed by a separator and
				// Connections.xml.
				return Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)
                    + Path.DirectorySeparatorChar.ToString()
					+ connectionsFileName;
			}
		}

		private ConnectionInformation CreateConnectionInformation(ConnectionsDataSet.ConnectionsDataTableRow row)
		{
			ConnectionInformation connection = new ConnectionInformation();

			connection.Id					= row.Id;
			connection.ConnectionName		= row.ConnectionName;
			connection.ServerName			= row.ServerAddress;
			connection.Port					= row.Port;
			connection.IsLast				= row.IsLast;
			// The stored integer is cast back to SystemType without checking that it is a defined
			// value.
			connection.SystemType			= (SystemType)row.SystemType;

			return connection;
		}

		#endregion

		#region SettingsFileInitializer members

		/// <summary>
		/// Writes the values of a newly constructed MonitorSettings to the settings file.
		/// </summary>
		protected override void SaveDefaultSettings()
		{
			MonitorSettings defaultSettings = new MonitorSettings();
			
			SaveSettings(defaultSettings);
		}

		protected override void CreateNewFile(string path)
		{
			//do nothing...!
		}

		protected override void TryInitFile(string filePath)
		{
			FileSettings.Init(filePath);
		}

		protected override void OnSettingsFileAbsence()
		{
			// The newline character is passed as a format argument so the message text can place
			// line breaks.
			string messageText = String.Format(CultureStrings.NewSettingsFileCreating, '\n');

			Log.Write(messageText, Log.MessageType.Warning, this);
			MPMessage.ShowWarning(messageText);
		}

		protected override void OnFileRenaming(string newFileName)
		{
			// The renamed file name is the first format argument and the newline character is the
			// second.
			string messageText = String.Format(CultureStrings.SettingsFileWasCorrupted, newFileName, '\n');

			Log.Write(messageText, Log.MessageType.Warning, this);
			MPMessage.ShowWarning(MainFormController.TopControl, messageText);
		}

		#endregion
	}

	#endregion
}
