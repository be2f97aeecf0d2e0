/*
 * Reads and writes the database connection parameters and a startup timeout in the settings file
 * through FileSettings. Each value in Load falls back to a default when its key is absent: the
 * MSSQL type name for the type and CultureStrings defaults for server, database name, login and
 * password.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.TSServer.Settings;

namespace QuaneRen.MP2003.TSServer.SettingsDbAccess
{
	/// <summary>
	/// Loader of database settings from the settings file
	/// </summary>
	public static class DbParamLoader
	{
		#region Public static methods

		/// <summary>
		/// Loads from the settings file.
		/// </summary>
		public static DBParam Load()
		{			
			DBType dbType;
			// The type is stored as the enum's ToString name, the same form Save writes.
			String dbTypeSt = FileSettings.GetString(DBConst.dbType, DBType.kMSSQL.ToString());
			// Any DBType name, case-insensitively (PostgreDB, PostgreSQL, kMSSQL ...), as 108 reads it;
			// other text throws ArgumentException.
			dbType = ConnectionParametersHelper.GetDbTypeFromString(dbTypeSt);
			
			DBParam dbParam = new DBParam
				{
				DBType = dbType,
				ServerLocation = FileSettings.GetString(DBConst.srvLocation, CultureStrings.DefaultServerName),
				DBName = FileSettings.GetString(DBConst.dbName, CultureStrings.DbDefaultName),
				Login = FileSettings.GetString(DBConst.login, CultureStrings.DefaultLogin),
				Password = FileSettings.GetString(DBConst.psw, CultureStrings.DefaultPassword)
				};

			return dbParam;
		}

		/// <summary>
		/// Saves to the settings file.
		/// </summary>
		public static void Save(DBParam dbParam)
		{
			FileSettings.SetParameter(DBConst.dbType,  dbParam.DBType.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, dbParam.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, dbParam.DBName);
			FileSettings.SetParameter(DBConst.login, dbParam.Login);
			// The password is the only value written with the extra true argument.
			FileSettings.SetParameter(DBConst.psw, dbParam.Password, true);
		}

        public static Int32 LoadStartupDbtimeout()
        {
            // Returns 0, the default Int32, when no timeout is stored; the key is the same one
            // SaveStartupDbTimeout writes.
            return FileSettings.GetInt(startupDbTimeoutSectionName, default(Int32));
        }

        public static void SaveStartupDbTimeout(Int32 timeoutValue)
        {
            FileSettings.SetParameter(startupDbTimeoutSectionName, timeoutValue);
        }


		#endregion

        #region private fields

        private static readonly String startupDbTimeoutSectionName = "dbTimeout";

        #endregion
	}
}
