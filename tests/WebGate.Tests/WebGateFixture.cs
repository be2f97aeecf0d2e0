/*
 * Sets up one shared xUnit collection fixture that rebuilds a PostgreSQL database, writes a
 * settings file pointing at it, saves three SQL functions through the plug-in's gateways and
 * starts the web gate core in-process on a free loopback port. Tests reach the running core over
 * HTTP through Get, and run SQL against the same database through DbParam and Execute. The
 * constructor's order matters: the database must exist and hold the plug-in tables before the
 * functions are saved, and FileSettings is filled before both the saving and Core.Start. Dispose
 * only stops the core, so the database is left behind until the next run's constructor drops it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSql;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess;
using Xunit;
using Parameter = QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain.Parameter;

// The plug-in cache, FileSettings and the core are process-wide: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebGate.Tests
{
	/// <summary>
	/// A fresh MobileDataServer database with the SQL plug-in's tables; a GetArticles function saved through the
	/// gateways as its settings dialog saves it; then the core started as 137's ServiceManager starts it (settings
	/// registered in the service container as IWGSettingParams, the default 060 provider, IP filter 127.0.0.1) with
	/// the SQL, server monitor and the tests' failing plug-ins turned on.
	/// </summary>
	public class WebGateFixture : IDisposable
	{
		/// <summary>
		/// Host and port in one string, passed on as ServerLocation, as srvLocation and into the
		/// saved Connection.
		/// </summary>
		public const string Server = "127.0.0.1:54329";
		public const string Login = "quaneren";
		public const string Password = "quaneren";
		public const string DbName = "qr_gatecore_webgate";

		/// <summary>
		/// Listed in PluginIDList below, so the core turns this plug-in on together with the SQL
		/// and failing plug-ins.
		/// </summary>
		public const string ServerMonitorPluginId = "74A3EC1C-C507-4bb9-B955-0170D168D182";

		/// <summary>
		/// Chosen once in the constructor and fixed for the fixture's lifetime; Get builds every
		/// URL from it.
		/// </summary>
		public readonly int Port;
		public readonly WebGateCoreManager Core = new WebGateCoreManager();
		public readonly ServiceContainer Container = new ServiceContainer();

		public WebGateFixture()
		{
			DBParam p = DbParam();
			// Connects to the postgres database, because PostgreSQL will not drop the database a
			// session is connected to; WITH (FORCE) ends any sessions still attached, such as ones
			// left from an earlier run.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			// CreateDb builds the database named in p.DBName, and WebGateSql.sql, which must sit
			// beside the test assembly, then adds the plug-in's tables to it.
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebGateSql.sql")));

			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WebGate.Tests.xml");
			// Deleting first means no parameter from an earlier run is left in the file.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, Login);
			FileSettings.SetParameter(DBConst.psw, Password, true);

			// The functions are in the database before Core.Start loads the plug-ins.
			SaveFunctions();

			// Binding to port 0 lets the OS pick a free port; the listener is stopped again so the
			// core can bind that port.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			ServiceSettings settings = new ServiceSettings();
			Container.RegisterService(typeof(IWGSettingParams), settings);
			settings.ServerPort = Port;
			settings.PoolSize = 4;
			// Only loopback is allowed, which Get always uses, so test requests pass the filter.
			settings.IPFilter = new IPAddress[] { IPAddress.Loopback };
			settings.PluginIDList = new string[] { SqlPlugin.PluginIdValue, ServerMonitorPluginId, FailingPlugin.Id };
			Core.Start(settings, Container);
		}

		/// <summary>
		/// As the dialog does: a connection to this database, a group on it, functions of the group with their
		/// parameter typed by CLIENTSALES.CLIENTID (OldArticles turned off).
		/// </summary>
		private static void SaveFunctions()
		{
			// Instance is read only after Initialize has been given the concrete gateways.
			DBInterfacesFactory.Initialize(new ConnectionGateway(), new GroupGateway(), new FunctionGateway());
			DBInterfacesFactory factory = DBInterfacesFactory.Instance;
			Connection connection;
			// CreateNewConnection supplies the DbId; a new Connection is then built around that id
			// with the real values, checked with CanBeSaved and stored, and the group and
			// functions below follow the same pattern.
			factory.ConnectionGateway.CreateNewConnection(out connection);
			connection = new Connection(connection.DbId, "Sales", "PostgreSQL", Server, DbName, Login, Password);
			Assert.True(factory.ConnectionGateway.CanBeSaved(connection));
			factory.ConnectionGateway.SetConnection(connection);

			Group group;
			factory.GroupGateway.CreateNewGroup(out group, connection);
			Assert.True(factory.GroupGateway.CanBeSaved(group));
			factory.GroupGateway.SetGroup(group);

			// The aliases are quoted because PostgreSQL folds unquoted identifiers to lower case,
			// so without quotes the columns would come back as groupid and qty.
			SaveFunction(group, "GetArticles",
				"SELECT GROUPID AS \"GroupId\", QTY AS \"Qty\" FROM CLIENTSALES WHERE CLIENTID = :ClientId ORDER BY GROUPID",
				SQLQueryType.SQLSelect, true);
			SaveFunction(group, "CountSales", "SELECT SUM(QTY) FROM CLIENTSALES WHERE CLIENTID = :ClientId", SQLQueryType.SQLScalar, true);
			// Saved with isActive false, so the plug-in has an inactive function alongside the two
			// active ones.
			SaveFunction(group, "OldArticles", "SELECT * FROM CLIENTSALES WHERE CLIENTID = :ClientId", SQLQueryType.SQLSelect, false);
		}

		private static void SaveFunction(Group group, string name, string sql, SQLQueryType queryType, bool isActive)
		{
			IFunctionGateway gateway = DBInterfacesFactory.Instance.FunctionGateway;
			Function function;
			gateway.CreateNewFunction(out function, group.DbId);
			// Keeps the Parameters list of the created function; only the name, SQL, query type
			// and active flag are replaced.
			function = new Function(function.DbId, group.DbId, name, sql, queryType, isActive, function.Parameters);
			Assert.True(gateway.CanBeSaved(function));
			gateway.SetFunction(function);

			Parameter parameter;
			gateway.CreateParameter(out parameter, function.DbId);
			// The name ClientId matches the :ClientId placeholder in the SQL, and its type is
			// taken from the CLIENTSALES.CLIENTID column.
			parameter = new Parameter(parameter.ParameterDbId, function.DbId, "ClientId", "CLIENTSALES", "CLIENTID");
			Assert.True(gateway.CanParameterBeSaved(function, parameter));
			gateway.SetParameter(parameter);
		}

		/// <summary>
		/// The same values written to FileSettings; WebGateServerFixture copies this and changes
		/// only DBName.
		/// </summary>
		public static DBParam DbParam()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = Login;
			p.Password = Password;
			return p;
		}

		public static void Execute(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";"))
			{
				conn.Open();
				// The whole text runs as one command, so a multi-statement script such as
				// WebGateSql.sql needs only one call.
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// An HTTP error status raises a WebException that still carries the response; it is
		/// returned like a success so tests can check status and body, and only failures with no
		/// response are rethrown. The body is read fully as UTF-8 before the response is closed, so
		/// callers can use only its status and headers.
		/// </summary>
		public HttpWebResponse Get(string pathAndQuery, out string body)
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + pathAndQuery);
			request.Timeout = 20000;
			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException ex)
			{
				if (ex.Response == null)
					throw;
				response = (HttpWebResponse)ex.Response;
			}
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				body = reader.ReadToEnd();
			}
			response.Close();
			return response;
		}

		/// <summary>
		/// Stops the core only; the database and the settings file stay.
		/// </summary>
		public void Dispose()
		{
			Core.Stop();
		}
	}

	/// <summary>
	/// Tests marked with the collection name webgate share one instance of WebGateFixture.
	/// </summary>
	[CollectionDefinition("webgate")]
	public class WebGateCollection : ICollectionFixture<WebGateFixture>
	{
	}
}
