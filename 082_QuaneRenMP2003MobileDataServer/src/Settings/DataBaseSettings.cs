/*
 * Holds database connection parameters: server, database name, login, password and database type.
 * A new instance starts from the platform defaults for the given type. Values can be saved to and
 * loaded from the settings file, or written to and read from a config DataTable through the
 * BaseSettings helpers. Those helpers store keys group*10+0 through group*10+4; a group with value
 * 3 uses keys 30 to 34. GetHashtable produces the key/value form used to open a database mediator.
 */
using System;
using System.Collections;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Services;

namespace QuaneRen.MP2003.MobileDataServer.Settings
{
	/// <summary>
	/// Param info for DataBase
	/// </summary>
    public sealed class DataBaseSettings : BaseSettings
	{
		string serverName;
		string dbName;
		string login;
		string password;
		DBType dbType;

		/// <summary>
		/// Changed only through SetStringDBInternalParameters; they start as an empty string and
		/// version 1.0.
		/// </summary>
		string stringDBType;
		BaseVersion dbVersion;

		internal DataBaseSettings(DBType dbType)
		{
			DBParam defDbParam = GetDefualtDBParam(dbType);

			this.serverName = defDbParam.ServerLocation;
			this.dbName = defDbParam.DBName;
			this.login = defDbParam.Login;
			this.password = defDbParam.Password;

			this.stringDBType = String.Empty;
			this.dbVersion = new BaseVersion((ushort)1, (ushort)0);
			this.dbType = dbType;
		}

		/// <summary>
		/// Gets or sets server name
		/// </summary>
		public string ServerName
		{
			get { return serverName; }
			set 
			{
				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException("value");
				serverName = value;
			}
		}

		/// <summary>
		/// Gets or sets DB name
		/// </summary>
		public string DBName
		{
			get { return dbName; }
			set 
			{
				// Server, database name and login reject null and empty strings; the password
				// setter rejects only null.
				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException("value");
				dbName = value; 
			}
		}

		/// <summary>
		/// Gets or sets user login
		/// </summary>
		public string Login
		{
			get { return login; }
			set 
			{
				if (String.IsNullOrEmpty(value))
					throw new ArgumentNullException("value");
				login = value; 
			}
		}

		/// <summary>
		/// Gets or sets password
		/// </summary>
		public string Password
		{
			get { return password; }
			set 
			{
				if (value == null)
					throw new ArgumentNullException("value");
				password = value; 
			}
		}

		/// <summary>
		/// Gets or sets database type
		/// </summary>
		public DBType DBType
		{
			get { return dbType; }
			set { dbType = value; }
		}

		/// <summary>
		/// Returns a new DBParam filled from the current fields on each call.
		/// </summary>
		public DBParam GetDBParam()
		{
			DBParam DBParam = new DBParam();
			DBParam.DBName = dbName;
			DBParam.DBType = dbType;
			DBParam.Login = login;
			DBParam.Password = password;
			DBParam.ServerLocation = serverName;
			return DBParam;
		}

		/// <summary>
		/// Gets stringDBType
		/// </summary>
		public string StringDBType
		{
			get { return stringDBType; }
		}

		/// <summary>
		/// Gets stringDBVersion
		/// </summary>
		public BaseVersion DBVersion
		{
			get { return dbVersion; }
		}

		/// <summary>
		/// Defaults depend on both the system type of this server and the requested database type.
		/// </summary>
		public static DBParam GetDefualtDBParam(DBType dbType)
		{
			return AppInfo.GetDefaultDBParam(MDSSettings.SystemType, dbType);
		}

		internal void SetStringDBInternalParameters(string type, BaseVersion version)
		{
			if (type == null)
				throw new ArgumentNullException("type");
			if (version == null)
				throw new ArgumentNullException("version");

			this.stringDBType = type;
			this.dbVersion = version;
		}

		internal static DBType DefaultDbType
		{
			get { return DBType.SQLServer; }
		}

		/// <summary>
		/// Сохраняет данные подключения к БД в файл
		/// </summary>
		internal static void SaveDefaultSettings()
		{
			// Writes the SQLServer defaults under the same file keys SaveToFile uses, so
			// LoadFromFile can read either result.
			DBParam DBParam = DataBaseSettings.GetDefualtDBParam(DefaultDbType);
			QuaneRen.Globals.FileSettings.SetParameter(DBConst.dbType, DefaultDbType.ToString());
			QuaneRen.Globals.FileSettings.SetParameter(DBConst.srvLocation, DBParam.ServerLocation);
			QuaneRen.Globals.FileSettings.SetParameter(DBConst.dbName, DBParam.DBName);
			QuaneRen.Globals.FileSettings.SetParameter(DBConst.login, DBParam.Login);
			QuaneRen.Globals.FileSettings.SetParameter(DBConst.psw, DBParam.Password, true);
		}

		internal void SaveToFile()
		{
			FileSettings.SetParameter(DBConst.dbType, DBType.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, ServerName);
			FileSettings.SetParameter(DBConst.dbName, DBName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);
		}

		internal void LoadFromFile()
		{
			// With no settings file at all, the fields keep their current values; a file with any
			// of the five keys missing throws instead.
			if (!FileSettings.IsSettingsExist())
				return;

			if(!FileSettings.IsParameterExist(DBConst.dbType) || !FileSettings.IsParameterExist(DBConst.srvLocation) ||
				!FileSettings.IsParameterExist(DBConst.dbName) || !FileSettings.IsParameterExist(DBConst.login) ||
				!FileSettings.IsParameterExist(DBConst.psw))
				throw new MDSException(CultureStrings.ConfigFileMalformed);
			string tmpStr = FileSettings.GetString(DBConst.dbType);
			try
			{
				// The type is parsed before any other field is assigned, so a bad type leaves the
				// instance unchanged.
				dbType = (DBType)Enum.Parse(typeof(DBType), tmpStr);
			}
			catch (ArgumentException e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Err));
				throw new MDSException(CultureStrings.ConfigFileMalformed, e);
			}

			serverName = FileSettings.GetString(DBConst.srvLocation);
			dbName = FileSettings.GetString(DBConst.dbName);
			login = FileSettings.GetString(DBConst.login);
			password = FileSettings.GetString(DBConst.psw);
		}

		/// <summary>
		/// Получить <see cref="Hashtable"/> <see cref="DataBaseSettings"/>
		/// </summary>
		/// <returns></returns>
		internal Hashtable GetHashtable()
		{
			Hashtable dbSettingsHashtable = new Hashtable(5);
			dbSettingsHashtable.Add(DBConst.dbType, dbType.ToString());
			dbSettingsHashtable.Add(DBConst.srvLocation, serverName);
			dbSettingsHashtable.Add(DBConst.dbName, dbName);
			dbSettingsHashtable.Add(DBConst.login, login);
			dbSettingsHashtable.Add(DBConst.psw, password);
			return dbSettingsHashtable;
		}

		internal override void SaveSettings(DataTable dt, SettingsGroup group)
		{
			base.SetValue(dt, (int)group, 0, serverName);
			base.SetValue(dt, (int)group, 1, dbName);
			base.SetValue(dt, (int)group, 2, login);
			base.SetValue(dt, (int)group, 3, password);
			
			base.SetValue(dt, (int)group, 4, dbType.ToString());
		}
		
		/// <summary>
		/// A missing row reads back as an empty string. The string fields are overwritten first, so
		/// an absent or unparsable type row throws MDSException after they have already changed.
		/// </summary>
		internal override void LoadSettings(DataTable dt, SettingsGroup group)
		{
			serverName = base.GetValue(dt, (int)group, 0);
			dbName = base.GetValue(dt, (int)group, 1);
			login = base.GetValue(dt, (int)group, 2);
			password = base.GetValue(dt, (int)group, 3);

			string tmpStr = base.GetValue(dt, (int)group, 4);
			
			try
			{
				dbType = (DBType)Enum.Parse(typeof(DBType), tmpStr);
			}
			catch (ArgumentException e)
			{
				Log.Write(e, Log.MessageType.Error, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTServer.Err));
				throw new MDSException(CultureStrings.ConfigTableMalformed, e);
			}
		}

	}// DataBaseSettings
}
