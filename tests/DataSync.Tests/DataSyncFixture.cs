using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.Globals.Remoting.Sink.CompressSink;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SyncService.DataSync;
using Xunit;

// The remoting channels are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DataSync.Tests
{
	/// <summary>
	/// The data server's side, in an application domain of its own so that its clients reach it only over TCP:
	/// settings pointing at the database, MPSyncMediator published as an activated type (as DataServer.config
	/// publishes it) and MPDataSync started on the port.
	/// </summary>
	public class ServerHost : MarshalByRefObject
	{
		MPDataSync dataSync;
		Hashtable param;

		public void Start(string settingsPath, int port)
		{
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, DataSyncFixture.Server);
			FileSettings.SetParameter(DBConst.dbName, DataSyncFixture.DbName);
			FileSettings.SetParameter(DBConst.login, DataSyncFixture.Login);
			FileSettings.SetParameter(DBConst.psw, DataSyncFixture.Password, true);

			RemotingConfiguration.RegisterActivatedServiceType(typeof(MPSyncMediator));

			param = new Hashtable();
			param[DBConst.SyncPort] = port;
			param[DBConst.SyncChannelType] = ChannelType.Tcp;
			param[DBConst.SyncMaxConn] = 5;
			param[DBConst.SyncUseStat] = true;
			param[SyncCommands.BlockClientsList] = new ArrayList();
			dataSync = new MPDataSync();
			Restart();
		}

		public void Restart()
		{
			dataSync.Start(param, SyncStartType.CompleteType);
		}

		public void Stop()
		{
			dataSync.Stop();
		}

		public bool IsRunning
		{
			get { return dataSync.IsRunning; }
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// A fresh DataServer database (qr_syncserver_datasync) with three units, the sync server listening on a free
	/// 127.0.0.1 port, and a client channel that speaks the server's compressed binary format.
	/// </summary>
	public class DataSyncFixture : IDisposable
	{
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_syncserver_datasync";

		public readonly int Port;
		readonly AppDomain serverDomain;
		public readonly ServerHost Host;

		public DataSyncFixture()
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
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand("INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'kg'), (2, 'pcs'), (3, 'l')", conn).ExecuteNonQuery();
			}

			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			AppDomainSetup setup = new AppDomainSetup();
			setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
			serverDomain = AppDomain.CreateDomain("DataServer", null, setup);
			Host = (ServerHost)serverDomain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
			Host.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DataServer.xml"), Port);

			BinaryClientFormatterSinkProvider formatter = new BinaryClientFormatterSinkProvider();
			formatter.Next = new CompressClientSinkProvider(null);
			// Above the cross-domain channel's priority: the calls too go over TCP, not only the activation.
			Hashtable channelProperties = new Hashtable();
			channelProperties["name"] = "DataSync.Tests client";
			channelProperties["priority"] = 200;
			ChannelServices.RegisterChannel(new TcpClientChannel(channelProperties, formatter), false);
		}

		/// <summary>
		/// A mediator activated on the server as 088's client activates it.
		/// </summary>
		public IMPSyncMediator Connect()
		{
			string location = "127.0.0.1:" + Port;
			return (IMPSyncMediator)Activator.CreateInstance(typeof(MPSyncMediator), new object[] { location },
				new object[] { new UrlAttribute("tcp://" + location) });
		}

		/// <summary>
		/// What 088 sends at registration.
		/// </summary>
		public static Hashtable ClientInfo(SystemType systemType, string salesArea, Dictionary<int, int> licConnections)
		{
			Hashtable info = new Hashtable();
			info[SyncConst.ClientInfo.SystemName] = systemType + " test";
			info[SyncConst.ClientInfo.HostName] = Environment.MachineName;
			info[SyncConst.ClientInfo.SalesArea] = salesArea;
			info[SyncConst.ClientInfo.SalesAreaRequest] = salesArea;
			info[SyncConst.ClientInfo.SystemType] = systemType.ToString();
			info[SyncConst.ClientInfo.LicNumConnections] = licConnections;
			info[SyncConst.ClientInfo.IsSmallEditionMode] = false.ToString();
			return info;
		}

		/// <summary>
		/// A text of 087's CultureStrings, as the server gives it.
		/// </summary>
		public static string Text(string key)
		{
			return new System.Resources.ResourceManager("QuaneRen.MP2003.SyncService.DataSync.CultureStrings",
				typeof(MPSyncMediator).Assembly).GetString(key);
		}

		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=" + Login + ";Password=" + Password + ";Database=" + DbName))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		public void Dispose()
		{
			// Stop waits for every registered client to confirm; the tests' clients are gone, so the domain goes.
			AppDomain.Unload(serverDomain);
		}
	}

	[CollectionDefinition("server")]
	public class ServerCollection : ICollectionFixture<DataSyncFixture>
	{
	}
}
