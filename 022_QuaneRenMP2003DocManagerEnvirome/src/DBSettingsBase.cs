using System;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DBManager.Updater;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
	/// <summary>
	/// Настройки подключения к локальной базе программы (файл настроек, ключи DBConst) и проверка
	/// базы: тип системы и версия из MPDBINFO (через DBUpdater).
	/// </summary>
	public abstract class DBSettingsBase
	{
		/// <summary>
		/// Читает настройки подключения из файла настроек.
		/// </summary>
		public virtual DBParam LoadDBSettings()
		{
			DBParam dbParam = new DBParam();
			dbParam.DBType = (DBType)Enum.Parse(typeof(DBType), FileSettings.GetString(DBConst.dbType, DBType.None.ToString()), true);
			dbParam.ServerLocation = FileSettings.GetString(DBConst.srvLocation, "");
			dbParam.DBName = FileSettings.GetString(DBConst.dbName, "");
			dbParam.Login = FileSettings.GetString(DBConst.login, "");
			dbParam.Password = FileSettings.GetString(DBConst.psw, "");
			return dbParam;
		}

		/// <summary>
		/// Записывает настройки подключения в файл настроек (пароль - с пометкой о шифровании).
		/// </summary>
		public virtual void SaveDBSettings(DBParam dbParam)
		{
			FileSettings.SetParameter(DBConst.dbType, dbParam.DBType.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, dbParam.ServerLocation);
			FileSettings.SetParameter(DBConst.dbName, dbParam.DBName);
			FileSettings.SetParameter(DBConst.login, dbParam.Login);
			FileSettings.SetParameter(DBConst.psw, dbParam.Password, true);
		}

		/// <summary>
		/// Наименьшая версия базы, с которой работает программа.
		/// </summary>
		public abstract BaseVersion LocalDBMinVersion
		{
			get;
		}

		/// <summary>
		/// Тип системы, для которой создана база (None, если база его не хранит).
		/// </summary>
		public SystemType GetBaseSystemType()
		{
			IMPDataBase dataBase = OpenDataBase();
			try
			{
				return DBUpdater.GetBaseSystemType(dataBase);
			}
			finally
			{
				dataBase.Close();
			}
		}

		/// <summary>
		/// Версия базы; нет версии - MPDbException.
		/// </summary>
		public BaseVersion GetBaseVersion()
		{
			IMPDataBase dataBase = OpenDataBase();
			try
			{
				return DBUpdater.GetBaseVersion(dataBase);
			}
			finally
			{
				dataBase.Close();
			}
		}

		/// <summary>
		/// Параметры подключения в виде, который принимает MPBaseMediator.Open.
		/// </summary>
		private Hashtable GetConnectionParams()
		{
			DBParam dbParam = LoadDBSettings();
			Hashtable htParam = new Hashtable();
			htParam.Add(DBConst.dbType, dbParam.DBType.ToString());
			htParam.Add(DBConst.srvLocation, dbParam.ServerLocation);
			htParam.Add(DBConst.dbName, dbParam.DBName);
			htParam.Add(DBConst.login, dbParam.Login);
			htParam.Add(DBConst.psw, dbParam.Password);
			return htParam;
		}

		private IMPDataBase OpenDataBase()
		{
			MPBaseMediator dataBase = new MPBaseMediator();
			dataBase.Open(GetConnectionParams(), false, false);
			return dataBase;
		}
	}
}
