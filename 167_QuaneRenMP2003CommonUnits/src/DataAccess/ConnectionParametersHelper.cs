using System;
using System.Collections;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Параметры подключения в виде, который принимает MPBaseMediator.Open (ключи DBConst).
	/// </summary>
	public static class ConnectionParametersHelper
	{
		public static Hashtable CreateConnectionParameters(string dbName, string serverLocation, DBType dbType, string login, string password)
		{
			Hashtable parameters = new Hashtable();
			parameters[DBConst.dbType] = dbType.ToString();
			parameters[DBConst.srvLocation] = serverLocation;
			parameters[DBConst.dbName] = dbName;
			parameters[DBConst.login] = login;
			parameters[DBConst.psw] = password;
			return parameters;
		}

		public static Hashtable CreateConnectionParameters(DBParam dbParam)
		{
			return CreateConnectionParameters(dbParam.DBName, dbParam.ServerLocation, dbParam.DBType, dbParam.Login, dbParam.Password);
		}

		/// <summary>
		/// Тип СУБД по его имени без учета регистра ("PostgreSQL", "postgresql").
		/// </summary>
		/// <exception cref="ArgumentException">Имя не называет ни одного типа.</exception>
		public static DBType GetDbTypeFromString(string dbType)
		{
			return (DBType)Enum.Parse(typeof(DBType), dbType, true);
		}
	}
}
