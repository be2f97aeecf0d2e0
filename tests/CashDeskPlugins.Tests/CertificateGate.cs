/*
 * Stands up the certificate web service on the local machine as one xUnit collection fixture
 * shared by every test in the "certificates" collection. The constructor recreates a PostgreSQL
 * database named after the test assembly, loads Certificates.sql into it, writes a settings file
 * naming that database, saves the SQL functions and their parameters through the plug-in's
 * gateways, and only then starts the web gate core on a free loopback port with the SQL plug-in
 * enabled. Dispose stops the core. Execute and Scalar open a connection to the same database for
 * each call, so tests can seed or read rows directly.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Npgsql;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.WebGate;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSql;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess;
using QuaneRen.Globals;
using Xunit;
using Parameter = QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain.Parameter;

namespace CashDeskPlugins.Tests
{
	/// <summary>
	/// The certificate service as the online-certificate terminals (040, 052) reach it: the web gate core (158) started
	/// in-process as 137 starts it, on a free 127.0.0.1 port, with its SQL functions plug-in (159) turned on; a
	/// MobileDataServer database of its own test assembly's name (qr_pay_…) on PostgreSQL (127.0.0.1:54329) holds the plug-in's tables, the
	/// certificates (Certificates.sql) and the functions GetCertificate, Payment, GetPayment, DeletePayment (040, 052),
	/// ValidateCertificate, SaleCertificate, CancelSaleCertificate (044), saved
	/// through the plug-in's gateways as its settings dialog saves them.
	/// </summary>
	public sealed class CertificateGate : IDisposable
	{
		public const string Server = "127.0.0.1:54329";
		// compiled into two test assemblies that run side by side: each has a database of its own
		public static readonly string DbName = "qr_pay_" + typeof(CertificateGate).Assembly.GetName().Name.Replace(".", "_").ToLowerInvariant();

		public readonly int Port;
		readonly WebGateCoreManager core = new WebGateCoreManager();

		public CertificateGate()
		{
			DBParam p = DbParam();
			// The drop runs from the postgres maintenance database, since a database cannot be
			// dropped from a connection to itself; WITH (FORCE) ends other sessions still open on
			// it.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(p) + "Database = postgres;"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
			}
			PostgrePublicHelper.CreateDb(p, SystemType.MobileDataServer);
			Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Certificates.sql")));

			// the plug-in's database is the program's (its settings file)
			string settingsPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, DbName + ".xml");
			// Deleted first so no key from an earlier run survives in the settings the plug-in
			// reads.
			File.Delete(settingsPath);
			FileSettings.Init(settingsPath);
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, "quaneren");
			FileSettings.SetParameter(DBConst.psw, "quaneren", true);
			// The functions must be saved before the core starts, so the plug-in finds them when
			// it loads.
			SaveFunctions();

			// Binding to port 0 makes the system choose a free port; the listener is stopped at
			// once so the core can bind that port itself.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			ServiceContainer container = new ServiceContainer();
			ServiceSettings settings = new ServiceSettings();
			container.RegisterService(typeof(IWGSettingParams), settings);
			settings.ServerPort = Port;
			settings.PoolSize = 4;
			// Only loopback addresses may call the service, which is enough for the tests on this
			// machine.
			settings.IPFilter = new IPAddress[] { IPAddress.Loopback };
			settings.PluginIDList = new string[] { SqlPlugin.PluginIdValue };
			core.Start(settings, container);
		}

		public void Dispose()
		{
			core.Stop();
		}

		static void SaveFunctions()
		{
			// The factory is initialised with these gateways before any of them is used, and
			// SaveFunction reads the same instance.
			DBInterfacesFactory.Initialize(new ConnectionGateway(), new GroupGateway(), new FunctionGateway());
			DBInterfacesFactory factory = DBInterfacesFactory.Instance;
			Connection connection;
			// CreateNewConnection only allocates the DbId; the record is rebuilt with the real
			// server, database and login and then stored by SetConnection.
			factory.ConnectionGateway.CreateNewConnection(out connection);
			connection = new Connection(connection.DbId, "Certificates", "PostgreSQL", Server, DbName, "quaneren", "quaneren");
			factory.ConnectionGateway.SetConnection(connection);
			Group group;
			factory.GroupGateway.CreateNewGroup(out group, connection);
			factory.GroupGateway.SetGroup(group);

			SaveFunction(group, "GetCertificate",
				"SELECT CASE WHEN c.LOCKED = 1 OR c.SOLD = 0 THEN -1 ELSE c.CERTSUM - COALESCE((SELECT SUM(p.PAYSUM) FROM CERTPAYMENT p WHERE p.CERTKEY = c.CERTKEY), 0) END AS sum "
				+ "FROM CERTIFICATE c WHERE c.CERTKEY = :cert_key", SQLQueryType.SQLSelect,
				"cert_key", "CERTIFICATE", "CERTKEY");
			SaveFunction(group, "Payment",
				"INSERT INTO CERTPAYMENT (CERTKEY, PAYSUM, SAREAID, CASHDESKID, SESSID, SRECNUM) VALUES (:cert_key, :pay_sum, :sarea_id, :cash_desk_id, :sess_id, :srec_num) "
				+ "ON CONFLICT (CERTKEY, SAREAID, CASHDESKID, SESSID, SRECNUM, PAYSUM) DO UPDATE SET PAYTIME = CERTPAYMENT.PAYTIME RETURNING PAYMENTID AS payment_id",
				SQLQueryType.SQLSelect,
				"cert_key", "CERTPAYMENT", "CERTKEY", "pay_sum", "CERTPAYMENT", "PAYSUM", "sarea_id", "CERTPAYMENT", "SAREAID",
				"cash_desk_id", "CERTPAYMENT", "CASHDESKID", "sess_id", "CERTPAYMENT", "SESSID", "srec_num", "CERTPAYMENT", "SRECNUM");
			SaveFunction(group, "GetPayment",
				"SELECT CERTKEY AS cert_key, PAYSUM AS pay_sum, PAYTIME AS pay_time, SAREAID AS sarea_id, CASHDESKID AS cash_desk_id, SESSID AS sess_id, "
				+ "SRECNUM AS srec_num FROM CERTPAYMENT WHERE PAYMENTID = :payment_id", SQLQueryType.SQLSelect,
				"payment_id", "CERTPAYMENT", "PAYMENTID");
			SaveFunction(group, "DeletePayment", "DELETE FROM CERTPAYMENT WHERE PAYMENTID = :payment_id", SQLQueryType.SQLNonQuery,
				"payment_id", "CERTPAYMENT", "PAYMENTID");
			// 044's online certificate: its price while not sold, its sale and the cancel of a sale not yet paid with (1 - done)
			SaveFunction(group, "ValidateCertificate", "SELECT CERTSUM FROM CERTIFICATE WHERE CERTKEY = :cert_key AND SOLD = 0 AND LOCKED = 0",
				SQLQueryType.SQLScalar, "cert_key", "CERTIFICATE", "CERTKEY");
			// RETURNING 1 gives 1 only when the certificate was unsold; if it was already sold no
			// row changes and the scalar is empty.
			SaveFunction(group, "SaleCertificate", "UPDATE CERTIFICATE SET SOLD = 1 WHERE CERTKEY = :cert_key AND SOLD = 0 RETURNING 1",
				SQLQueryType.SQLScalar, "cert_key", "CERTIFICATE", "CERTKEY");
			// A sale is undone only while no payment refers to the certificate; otherwise nothing
			// changes and nothing is returned.
			SaveFunction(group, "CancelSaleCertificate", "UPDATE CERTIFICATE SET SOLD = 0 WHERE CERTKEY = :cert_key AND SOLD = 1 "
				+ "AND NOT EXISTS (SELECT 1 FROM CERTPAYMENT p WHERE p.CERTKEY = CERTIFICATE.CERTKEY) RETURNING 1",
				SQLQueryType.SQLScalar, "cert_key", "CERTIFICATE", "CERTKEY");
		}

		/// <summary>A function turned on, its parameters by name, table and field, three at a time.</summary>
		static void SaveFunction(Group group, string name, string sql, SQLQueryType queryType, params string[] parameters)
		{
			// Like the connection, each function and parameter is first created to get its id and
			// then stored with its real values.
			IFunctionGateway gateway = DBInterfacesFactory.Instance.FunctionGateway;
			Function function;
			gateway.CreateNewFunction(out function, group.DbId);
			function = new Function(function.DbId, group.DbId, name, sql, queryType, true, function.Parameters);
			gateway.SetFunction(function);
			// The flat list is read as (name, table, field) triples, so its length must be a
			// multiple of three: GetCertificate passes three strings for one parameter, Payment
			// eighteen for six.
			for (int i = 0; i < parameters.Length; i += 3)
			{
				Parameter parameter;
				gateway.CreateParameter(out parameter, function.DbId);
				gateway.SetParameter(new Parameter(parameter.ParameterDbId, function.DbId, parameters[i], parameters[i + 1], parameters[i + 2]));
			}
		}

		static DBParam DbParam()
		{
			DBParam p = new DBParam();
			p.DBType = DBType.PostgreSQL;
			p.ServerLocation = Server;
			p.DBName = DbName;
			p.Login = "quaneren";
			p.Password = "quaneren";
			return p;
		}

		public static void Execute(string sql)
		{
			// Each call opens and disposes its own connection to the test database; nothing is
			// kept between calls.
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";"))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		public static object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(PostgrePublicHelper.BuildConnectionString(DbParam()) + "Database = " + DbName + ";"))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}
	}

	/// <summary>
	/// All test classes marked with this collection share one CertificateGate, built before the
	/// first of them and disposed after the last.
	/// </summary>
	[CollectionDefinition("certificates")]
	public class CertificateGateCollection : ICollectionFixture<CertificateGate>
	{
	}
}
