/*
 * Mutable, serializable set of connection settings that AppInfo.GetDefaultDBParam fills and
 * callers may change; it does no validation and no connection work itself.
 */
using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Параметры подключения к базе данных
	/// </summary>
	[Serializable]
	public class DBParam
	{
		/// <summary>
		/// Defaults are None and empty strings, so a fresh instance never returns null from its
		/// getters unless a setter is given null.
		/// </summary>
		private DBType dbType = DBType.None;
		private string serverLocation = "";
		private string dbName = "";
		private string login = "";
		private string password = "";

		/// <summary>Тип базы</summary>
		public DBType DBType
		{
			get { return dbType; }
			set { dbType = value; }
		}

		/// <summary>Расположение сервера</summary>
		public string ServerLocation
		{
			get { return serverLocation; }
			set { serverLocation = value; }
		}

		/// <summary>Имя базы</summary>
		public string DBName
		{
			get { return dbName; }
			set { dbName = value; }
		}

		/// <summary>Пользователь</summary>
		public string Login
		{
			get { return login; }
			set { login = value; }
		}

		/// <summary>Пароль</summary>
		public string Password
		{
			get { return password; }
			set { password = value; }
		}
	}
}
