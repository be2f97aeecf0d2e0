using System;
using System.Collections;
using System.IO;
using Npgsql;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;

namespace Entities.Tests
{
	/// <summary>
	/// A fresh PostgreSQL database made by 098 PostgrePublicHelper.CreateDb, with the entity tables of its shipped scripts, on the server that start-databases.sh starts.
	/// </summary>
	public class EntityDatabase : IDisposable
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_entities";

		public readonly DbContextManager ContextManager;
		public readonly MPBaseMediator Db = new MPBaseMediator();

		public EntityDatabase()
		{
			DBParam param = new DBParam();
			param.DBType = DBType.PostgreSQL;
			param.ServerLocation = Server;
			param.DBName = DbName;
			param.Login = Login;
			param.Password = Password;

			string connection = PostgrePublicHelper.BuildConnectionString(param);
			using (NpgsqlConnection conn = new NpgsqlConnection(connection + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(param, SystemType.CenterServer);

			Hashtable parameters = ConParam();
			Db.Open(parameters);
			ContextManager = new DbContextManager(new DbDataProvider(parameters), new DbPrimaryKeyHolder(parameters), false);
			ContextManager.ConnectionManager.Connect();
		}

		/// <summary>
		/// Connection parameters as the programs pass them (DBConst keys).
		/// </summary>
		public static Hashtable ConParam()
		{
			Hashtable h = new Hashtable();
			h[DBConst.dbType] = DBType.PostgreSQL.ToString();
			h[DBConst.srvLocation] = Server;
			h[DBConst.dbName] = DbName;
			h[DBConst.login] = Login;
			h[DBConst.psw] = Password;
			return h;
		}

		/// <summary>
		/// Empties the given tables and runs the inserts.
		/// </summary>
		public void Fill(string[] tables, params string[] inserts)
		{
			foreach (string table in tables)
				Db.ExecuteNonQuery("delete from " + table);
			foreach (string insert in inserts)
				Db.ExecuteNonQuery(insert);
		}

		public void Dispose()
		{
			ContextManager.ConnectionManager.Disconnect();
			Db.Close();
		}
	}
}
