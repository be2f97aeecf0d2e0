using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using Npgsql;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using Xunit;

// Log writers, FileSettings and DBPool are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DBManager.Tests
{
	/// <summary>
	/// A fresh CenterServer (DataServer) database made by PostgrePublicHelper.CreateDb, its schema from the shipped scripts.
	/// </summary>
	public class DBManagerDatabase
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_dbmanager";

		public DBManagerDatabase()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = Login;
			p.Password = Password;
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.CenterServer);
		}

		/// <summary>
		/// Connection parameters as the programs pass them to MPBaseMediator.Open.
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

		public static MPBaseMediator Open()
		{
			MPBaseMediator db = new MPBaseMediator();
			db.Open(ConParam());
			return db;
		}
	}

	[CollectionDefinition("db")]
	public class DBCollection : ICollectionFixture<DBManagerDatabase>
	{
	}
}
