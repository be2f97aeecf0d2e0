using System;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MP2005Globals;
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
			// When the key is absent, the value falls back to the kMSSQL name.
			String dbTypeSt = FileSettings.GetString(DBConst.dbType, DBType.kMSSQL.ToString());
			// Matches only exact enum names, case-sensitively. Any other text throws
			// InvalidOperationException, with no fallback.
			if (dbTypeSt == DBType.kNone.ToString())
				dbType = DBType.kNone;
			else if (dbTypeSt == DBType.kMSSQLx509.ToString())
				dbType = DBType.kMSSQLx509;
			else if (dbTypeSt == DBType.kMSSQLxml.ToString())
				dbType = DBType.kMSSQLxml;
			else if (dbTypeSt == DBType.kSPMSSQL.ToString())
				dbType = DBType.kSPMSSQL;
			else if (dbTypeSt == DBType.kSPMSSQLx509.ToString())
				dbType = DBType.kSPMSSQLx509;
			else if (dbTypeSt == DBType.kMSSQL.ToString())
				dbType = DBType.kMSSQL;
			else if (dbTypeSt == DBType.kOraclex509.ToString())
				dbType = DBType.kOraclex509;
			else if (dbTypeSt == DBType.kOracle.ToString())
				dbType = DBType.kOracle;
			else
				throw new InvalidOperationException();
			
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
			// The extra true argument applies to the password alone; the other values are written
			// without it.
			FileSettings.SetParameter(DBConst.psw, dbParam.Password, true);
		}

        public static Int32 LoadStartupDbtimeout()
        {
            // Returns 0 when the key is absent.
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
