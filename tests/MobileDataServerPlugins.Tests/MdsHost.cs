using System;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using Xunit;

// FileSettings, the remoting channel and the services' singletons are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// What the mobile data server (082) gives its plug-ins: the database of its settings file (a fresh MobileDataServer
	/// database), the online remoting channel (MDSServicesManager.Start's TcpServerChannel, here on a free port of
	/// 127.0.0.1) and, per plug-in, the service container and Start (Plugin.cs).
	/// </summary>
	public static class MdsHost
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";

		private static TcpServerChannel channel;
		private static string database;

		public static int OnlinePort { get; private set; }

		/// <summary>The server's database: made fresh once per test run and named in the settings file.</summary>
		public static void EnsureDatabase()
		{
			if (database != null)
				return;
			const string dbName = "qr_mdshost_mds";
			DBParam p = DbParam(dbName);
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + dbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			database = dbName;
			FileSettings.Init(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, dbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);
		}

		/// <summary>Opens the online channel once, as MDSServicesManager.Start does.</summary>
		public static void OpenOnlineChannel()
		{
			if (channel != null)
				return;
			channel = new TcpServerChannel("E60FEFD1-8319-439f-8891-AD119D28D348", 0, null);
			ChannelServices.RegisterChannel(channel, false);
			string uri = channel.GetChannelUri();
			OnlinePort = new Uri(uri).Port;
		}

		/// <summary>The plug-in started as 082's Plugin starts it.</summary>
		public static IMDSServiceProvider StartPlugin(IMDSServiceProvider provider)
		{
			provider.RegisterServiceContainer(new ServiceContainer());
			provider.RunableService.Start();
			return provider;
		}

		/// <summary>A client's proxy of a service published on the online channel.</summary>
		public static T Remote<T>(string name)
		{
			return (T)Activator.GetObject(typeof(T), "tcp://127.0.0.1:" + OnlinePort + "/" + name);
		}

		public static DBParam DbParam(string dbName)
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = dbName;
			p.Login = Login;
			p.Password = Password;
			return p;
		}

		public static void Execute(string sql)
		{
			Scalar(sql);
		}

		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam(database)) + "Database = " + database + ";"))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}
	}
}
