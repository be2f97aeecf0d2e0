/*
 * Moves settings between objects and storage. CommonSettingsMapper reads CommonSettings from a
 * key/value settings DataTable and builds such a table back, using MappersHelper lookups and row
 * builders keyed by SyncConst.PCServerCfg names. DbParamLoader reads and writes the main database
 * connection parameters and the startup database timeout through FileSettings, falling back to
 * CultureStrings defaults when a key is absent.
 */
using System;
using System.Data;
using QuaneRen.MP2003.ProcessingCenter.Settings;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// Maps common settings to and from a settings table.
	/// </summary>
    internal class CommonSettingsMapper
	{
        public CommonSettingsMapper()
		{
		}

        /// <summary>
        /// Starts from CommonSettings defaults and overwrites only the values whose lookup returns
        /// a row. Values pass through the property setters, so a stored LogSize below 1048576 or a
        /// negative SystemId throws ArgumentOutOfRangeException. CanRootBeChanged is never read
        /// here.
        /// </summary>
        public CommonSettings GetSetttings(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            CommonSettings commonSettings = new CommonSettings();

            DataRow dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.AppName);           
            if (dataRow != null)
            {
                commonSettings.SystemName = MappersHelper.GetStringValue(dataRow);
            }

            dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.SystemID);
            if (dataRow != null)
            {
                commonSettings.SystemId = MappersHelper.GetIntegerValue(dataRow);
            }

            dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.IsRootPC);
            if (dataRow != null)
            {
                commonSettings.RootFlag = MappersHelper.GetBooleanValue(dataRow);
            }

            dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.WaitBeforeConnect);
            if (dataRow != null)
            {
                commonSettings.StartupDbTimeout = MappersHelper.GetIntegerValue(dataRow);
            }

            dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.FileLogSize);
            if (dataRow != null)
            {
                commonSettings.LogSize = MappersHelper.GetIntegerValue(dataRow);
            }

            dataRow = MappersHelper.GetSettingRow(table, SyncConst.PCServerCfg.RunOnStartup);
            if (dataRow != null)
            {
                commonSettings.RunOnStartup = MappersHelper.GetBooleanValue(dataRow);
            }

            return commonSettings;
        }

        /// <summary>
        /// Writes one row for each of the same six keys that GetSetttings reads. CanRootBeChanged
        /// is not written.
        /// </summary>
        public DataTable GetSettingsTable(CommonSettings commonSettings)
        {
            DataTable table = MappersHelper.CreateSettingsTable();

            MappersHelper.AddRow(SyncConst.PCServerCfg.AppName, commonSettings.SystemName, table);
            MappersHelper.AddRow(SyncConst.PCServerCfg.SystemID, commonSettings.SystemId, table);
            MappersHelper.AddRow(SyncConst.PCServerCfg.IsRootPC, commonSettings.RootFlag, table);
            MappersHelper.AddRow(SyncConst.PCServerCfg.WaitBeforeConnect, commonSettings.StartupDbTimeout, table);
            MappersHelper.AddRow(SyncConst.PCServerCfg.FileLogSize, commonSettings.LogSize, table);
            MappersHelper.AddRow(SyncConst.PCServerCfg.RunOnStartup, commonSettings.RunOnStartup, table);

            return table;
        }
	}
	
	/// <summary>
	/// Represents a DBParam loader from the control file.
	/// </summary>
	public static class DbParamLoader
	{
        public static DBParam Load()
        {
            // The type is stored as text. When the key is absent, the default is the name of
            // DBType.Access, which the helper converts back to the enum.
            DBType dbType = ConnectionParametersHelper.GetDbTypeFromString( FileSettings.GetString( DBConst.dbType, DBType.Access.ToString() ) );
        
            return new DBParam(){DBType = dbType, 
                                 ServerLocation = FileSettings.GetString( DBConst.srvLocation, CultureStrings.DefaultServerName ),
                                 DBName = FileSettings.GetString( DBConst.dbName, CultureStrings.DefaultDbName ),
                                 Login = FileSettings.GetString( DBConst.login, CultureStrings.DefaultLogin ),
                                 Password = FileSettings.GetString( DBConst.psw, CultureStrings.DefaultPassword )};
		}

        public static void Save(DBParam dbParam)
		{
            FileSettings.SetParameter( DBConst.dbType, dbParam.DBType.ToString() );
            FileSettings.SetParameter( DBConst.srvLocation, dbParam.ServerLocation );
            FileSettings.SetParameter( DBConst.dbName, dbParam.DBName );
            FileSettings.SetParameter( DBConst.login, dbParam.Login );
            // The password is the only parameter written with the extra true argument.
            FileSettings.SetParameter( DBConst.psw, dbParam.Password, true );
		}

        private static readonly string startupDbTimeoutSectionName = "dbTimeout";
        public static int LoadStartupDbtimeout()
        {
            // Returns 0 when the key is absent, which is also the CommonSettings default for
            // StartupDbTimeout.
            return FileSettings.GetInt( startupDbTimeoutSectionName, 0 );
        }

        public static void SaveStartupDbTimeout( int timeoutValue )
        {
            FileSettings.SetParameter( startupDbTimeoutSectionName, timeoutValue );
        }
	}
}
