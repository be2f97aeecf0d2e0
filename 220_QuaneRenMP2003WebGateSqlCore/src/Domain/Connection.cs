/*
 * Describes one database connection used by a function group and turns it into the key/value table
 * that MPBaseMediator.Open takes. Identity is the database id alone: Equals and GetHashCode look
 * only at DbId. Two objects with the same id but a different server or password are therefore
 * equal, and an edited copy made by Clone still matches its source in collections.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain
{
	/// <summary>
	/// Соединение с базой данных, на которой выполняются функции группы: параметры подключения
	/// 055 (тип СУБД, сервер, база, пользователь, пароль).
	/// </summary>
	public class Connection : ICloneable
	{
		/// <summary>
		/// Read-only after construction because equality, the session pool and the schema cache all
		/// key on this id.
		/// </summary>
		private int dbId;
		private string name;
		private string dbType;
		private string server;
		private string database;
		private string login;
		private string password;

		public Connection(int dbId, string name, string dbType, string server, string database, string login, string password)
		{
			this.dbId = dbId;
			this.name = name;
			this.dbType = dbType;
			this.server = server;
			this.database = database;
			this.login = login;
			this.password = password;
		}

		public int DbId { get { return dbId; } }
		public string Name { get { return name; } set { name = value; } }
		/// <summary>Тип СУБД (значение dbType, например PostgreSQL).</summary>
		public string DbType { get { return dbType; } set { dbType = value; } }
		public string Server { get { return server; } set { server = value; } }
		public string Database { get { return database; } set { database = value; } }
		public string Login { get { return login; } set { login = value; } }
		public string Password { get { return password; } set { password = value; } }

		/// <summary>
		/// Параметры подключения для MPBaseMediator.Open.
		/// </summary>
		public Hashtable GetConnectionParams()
		{
			// Null fields become empty strings, so all five keys are always present in the table.
			Hashtable result = new Hashtable();
			result[DBConst.dbType] = dbType ?? string.Empty;
			result[DBConst.srvLocation] = server ?? string.Empty;
			result[DBConst.dbName] = database ?? string.Empty;
			result[DBConst.login] = login ?? string.Empty;
			result[DBConst.psw] = password ?? string.Empty;
			return result;
		}

		public object Clone()
		{
			// Makes a shallow copy; every field is an int or a string, so the copy shares nothing
			// mutable with its source.
			return MemberwiseClone();
		}

		public override bool Equals(object obj)
		{
			Connection other = obj as Connection;
			return other != null && other.dbId == dbId;
		}

		public override int GetHashCode()
		{
			return dbId.GetHashCode();
		}

		public override string ToString()
		{
			return name;
		}
	}
}
