/*
 * Runs an end-to-end test of the kiosk basket plug-in over a raw TCP socket. The fixture builds a
 * fresh PostgreSQL database from the till script plus tables cut out of the Seller and data-server
 * scripts. It seeds a shop, one cashier, two priced articles with barcodes and the plug-in's
 * settings, points the settings file and the process-wide till data holder at that database, and
 * only then starts the provider. Both tests share that one fixture and its running provider. They
 * send STX/ETX-framed requests through Ask and read rows back through Scalar. Dispose stops the
 * provider and re-reads the host's settings file when it exists.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.Service;
using QuaneRen.MP2003.MobileDataServer.Service;
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// The kiosk basket (128 KioskTerm over 026's KioskServer, 113's SimpleReceipt, 181's work day): a fresh database
	/// (qr_kiosk_mds) of the till's PostgreSQL script with the cards' tables of the Seller script and the server's MDSCLIENT
	/// (the kiosk at 127.0.0.1 is a device of sales area 1) and MDSICHECKCFG (KioskTerm's port, cash profile, the data server
	/// at the online channel); POSTPONEDREC, the data server's table (no script holds it), for 054's PostponedRec published
	/// on the online channel of this process. The plug-in is started as 082's Plugin starts it.
	/// </summary>
	public sealed class KioskBasketFixture : IDisposable
	{
		/// <summary>
		/// Dropped and created again on each fixture construction; it also names the temporary
		/// settings file.
		/// </summary>
		public const string DbName = "qr_kiosk_mds";
		/// <summary>
		/// Both barcodes are seeded into EXBARC below and scanned by the tests.
		/// </summary>
		public const string Milk = "4600000000017";
		public const string Cheese = "4600000000024";
		/// <summary>
		/// A free loopback port, written into MDSICHECKCFG as KIOSKTERMSERVERPORT so that the
		/// plug-in listens where the tests connect.
		/// </summary>
		public readonly int Port;
		public readonly IMDSServiceProvider Provider;

		public KioskBasketFixture()
		{
			// No database is named here, so each caller appends one; with pooling off, a closed
			// connection from this process does not stay attached to the test database.
			string server = "Host=127.0.0.1;Port=54329;Username=" + MdsHost.Login + ";Password=" + MdsHost.Password + ";Pooling=false;";
			using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=postgres"))
			{
				conn.Open();
				// FORCE ends other sessions on the old database so the drop does not fail on a
				// leftover connection; template0 lets the new database take UTF8 whatever
				// template1 uses.
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			// Walks up from the test binaries until a folder holding 098_QuaneRen is found; if no
			// ancestor holds it, root becomes null and the loop throws.
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			string scripts = Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL");
			// The Seller and data-server scripts are read with code page 1251, while the CashDesk
			// script below uses File.ReadAllText's default decoding.
			string seller = File.ReadAllText(Path.Combine(scripts, "Seller", "CreateShema.sql"), Encoding.GetEncoding(1251));
			string mds = File.ReadAllText(Path.Combine(scripts, "MobileDataServer", "CreateShema.sql"), Encoding.GetEncoding(1251));
			// Must run before the insert below, because KIOSKTERMDATASERVER is built from
			// MdsHost.OnlinePort.
			MdsHost.OpenOnlineChannel();
			Port = FreePort();
			// The whole till script runs first, so the next batch can fill its tables (SAREA,
			// CASHIER, ART and so on).
			Execute(server, File.ReadAllText(Path.Combine(scripts, "CashDesk", "CreateShema.sql")));
			Execute(server, Table(seller, "FIRM") + Table(seller, "LOYALTYCLUB") + Table(seller, "DCARD") + Table(mds, "MDSCLIENT") + Table(mds, "MDSICHECKCFG") +
				"CREATE TABLE POSTPONEDREC (SAREAID integer NOT NULL, SYSTEMID integer NOT NULL, SESSID integer NOT NULL, POSTPONEDRECNUM integer NOT NULL," +
				" CASHIERID integer, CASHIERNAME varchar(255), POSTPONEDRECTIME varchar(14), POSTPONEDRECDATA bytea," +
				" DELFLAG integer DEFAULT 0 NOT NULL, UPDATENUM integer DEFAULT 0 NOT NULL, PRIMARY KEY (SAREAID, SYSTEMID, SESSID, POSTPONEDRECNUM));" +
				"INSERT INTO FIRM (FIRMID, FIRMNAME) VALUES (1, 'Shop Ltd');" +
				"INSERT INTO SAREA (SAREAID, SAREANAME, FIRMID, PRCLEVELID, CASHPROFILEID) VALUES (1, 'Shop 1', 1, 1, 1);" +
				"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Kiosks');" +
				"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID) VALUES (1, 'Kiosks', 1, 1, 7, 'Kiosk 7', 1);" +
				"INSERT INTO CASHIERGRP (CASHIERGRPID, CASHIERGRPNAME, CASHIERGRPDISABLED) VALUES (1, 'Cashiers', 0);" +
				"INSERT INTO CASHIER (CASHIERID, CASHIERGRPID, CASHIERKEY, CASHIERNAME, CASHIERDISABLED, CASHIERSAREACONTROL) VALUES (5, 1, '1234', 'Petrova', 0, 0);" +
				"INSERT INTO SAREACASHIER (CASHIERID, SAREAID) VALUES (5, 1);" +
				"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
				"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1), (2, 200, 'Сыр', 'Сыр', 1);" +
				"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1), (20, 2, 'уп.', 1, 1);" +
				"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10), (2, '" + Cheese + "', 20);" +
				"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0), (20, 1, 12050, 0);" +
				"INSERT INTO MDSCLIENT (MDSCLIENTID, CLIENTNAME, CLIENTSAREAID) VALUES ('127.0.0.1', 'Kiosk', 1);" +
				"INSERT INTO MDSICHECKCFG (KEY, VALUE) VALUES ('KIOSKTERMSERVERPORT', '" + Port + "'), ('KIOSKTERMCASHPROFILEID', '1')," +
				"('KIOSKTERMKIOSKDRIVER', 'KioskServer'), ('KIOSKTERMDATASERVER', '127.0.0.1:" + MdsHost.OnlinePort + "'), ('KIOSKTERMPOSTPONEPREFIX', 'PP');");

			// A settings file in the temp folder, so the host's MobileDataServer.xml is not
			// overwritten; Dispose switches back to it.
			FileSettings.Init(Path.Combine(Path.GetTempPath(), DbName + ".xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, MdsHost.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, MdsHost.Login);
			FileSettings.SetParameter(DBConst.psw, MdsHost.Password, true);

			// the host process's one till data holder works on the server's database (113's wrappers share it)
			System.Collections.Hashtable db = new System.Collections.Hashtable();
			// Copies the five connection settings just written into the table that Connect takes.
			foreach (string key in new[] { DBConst.dbType, DBConst.srvLocation, DBConst.dbName, DBConst.login, DBConst.psw })
				db[key] = FileSettings.GetString(key);
			QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder.GetUniqueInstance().Connect(db);
			OnlineServiceManager.Start();
			// as 082's MDSServicesManager: the container holds the server's work-day manager
			ServiceContainer container = new ServiceContainer();
			// The plug-in finds the work-day manager through this container, so it is registered
			// before the container is handed over.
			container.RegisterService(typeof(IWorkdayManager), new WorkdayManager());
			Provider = new QuaneRen.MP2003.MobileDataServer.Service.KioskTerm.ServiceProvider();
			Provider.RegisterServiceContainer(container);
			// The container is registered before Start, the same order that MdsHost.StartPlugin
			// uses.
			Provider.RunableService.Start();
		}

		/// <summary>
		/// Cuts one CREATE TABLE statement out of a schema script. The lazy .*? with Singleline
		/// spans lines up to the first newline followed by ");", so it stops at the end of that
		/// table. For example, Table(mds, "MDSCLIENT") returns from "CREATE TABLE MDSCLIENT ("
		/// through its closing ");". It returns an empty string when there is no match.
		/// </summary>
		static string Table(string script, string table)
		{
			return Regex.Match(script, @"CREATE TABLE (IF NOT EXISTS )?" + table + @" \(.*?\n\);", RegexOptions.Singleline).Value;
		}

		/// <summary>
		/// One new connection per batch; the multi-statement SQL text is sent as a single command.
		/// </summary>
		static void Execute(string server, string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=" + DbName))
			{
				conn.Open();
				new NpgsqlCommand(sql, conn).ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Returns the first column of the first row. COUNT(*) comes back as a 64-bit value, which
		/// is why callers compare with Convert.ToInt64.
		/// </summary>
		public object Scalar(string sql)
		{
			using (NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=" + MdsHost.Login + ";Password=" + MdsHost.Password + ";Pooling=false;Database=" + DbName))
			{
				conn.Open();
				return new NpgsqlCommand(sql, conn).ExecuteScalar();
			}
		}

		/// <summary>
		/// Binding port 0 makes the OS pick a free port; the listener is stopped at once so the
		/// plug-in can bind that port later.
		/// </summary>
		static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		public void Dispose()
		{
			// Stops the listener so later fixtures in the process can start their own plug-ins.
			Provider.RunableService.Stop();
			string mds = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml");
			if (File.Exists(mds))
				FileSettings.Init(mds);
		}
	}

	/// <summary>A kiosk at 127.0.0.1 speaks 026's frames (STX body ETX, FS between fields) to KioskTerm.</summary>
	public class KioskBasketTests : IClassFixture<KioskBasketFixture>
	{
		private readonly KioskBasketFixture fixture;

		public KioskBasketTests(KioskBasketFixture fixture)
		{
			this.fixture = fixture;
		}

		/// <summary>
		/// Sends STX, the fields joined by FS (0x1C) in UTF-8, then ETX, and returns the UTF-8 body
		/// of the next framed answer. For example, Ask(stream, "S", "PP1234") writes 02 'S' 1C
		/// "PP1234" 03. A ReadByte of -1 means the stream ended and fails the assertion.
		/// </summary>
		private static string Ask(NetworkStream stream, params string[] fields)
		{
			byte[] body = Encoding.UTF8.GetBytes(string.Join("\x1C", fields));
			stream.WriteByte(0x02);
			stream.Write(body, 0, body.Length);
			stream.WriteByte(0x03);
			int b;
			// Bytes before the answer's STX are skipped.
			while ((b = stream.ReadByte()) != 0x02)
				Assert.True(b >= 0, "the kiosk server closed the connection");
			MemoryStream answer = new MemoryStream();
			while ((b = stream.ReadByte()) != 0x03)
			{
				Assert.True(b >= 0, "the kiosk server closed the connection");
				answer.WriteByte((byte)b);
			}
			return Encoding.UTF8.GetString(answer.ToArray());
		}

		[Fact]
		public void KioskScansGetsTheSumAndPostponesTheBasketAsAReceiptKeptByTheDataServer()
		{
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, fixture.Port);
				// With a receive timeout, a missing answer makes ReadByte throw instead of
				// blocking the test forever.
				client.ReceiveTimeout = 60000;
				NetworkStream stream = client.GetStream();

				// the cashier's code after the prefix opens a basket (and the till's work day); a clear drops it
				Assert.Equal("GROUP", Ask(stream, "S", "PP1234"));
				Assert.Equal("P;Молоко;4500", Ask(stream, "S", KioskBasketFixture.Milk));
				// Clearing returns an empty body. The following sum request on an empty basket
				// also answers empty and postpones nothing.
				Assert.Equal("", Ask(stream, "C"));
				Assert.Equal("", Ask(stream, "B"));

				Assert.Equal("GROUP", Ask(stream, "S", "PP1234"));
				Assert.Equal("P;Молоко;4500", Ask(stream, "S", KioskBasketFixture.Milk));
				Assert.Equal("P;Сыр;12050", Ask(stream, "S", KioskBasketFixture.Cheese));
				// Scanning the cashier code again while a basket holds items answers "N".
				Assert.Equal("N", Ask(stream, "S", "PP1234"));

				// the sum request postpones: GROUP sum, time, store, cashier, items, discount, receipt barcode
				string[] sum = Ask(stream, "B").Split('\n');
				Assert.Equal(7, sum.Length);
				// Money's amount: kopecks
				Assert.Equal("GROUP16550", sum[0]);
				Assert.Equal("Shop 1", sum[2]);
				Assert.Equal("Petrova", sum[3]);
				Assert.Equal("2", sum[4]);
				// Only the second basket was postponed, so exactly one row exists for cashier 5.
				Assert.Equal(Convert.ToInt64(1), Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM POSTPONEDREC WHERE CASHIERID = 5")));
				// one work day and one session were opened for both baskets
				Assert.Equal(Convert.ToInt64(1), Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM SESS")));
				Assert.Equal(Convert.ToInt64(1), Convert.ToInt64(fixture.Scalar("SELECT COUNT(*) FROM WORKDAY")));

				// the receipt's barcode finds the kept receipt on the data server
				string found = Ask(stream, "S", sum[6]);
				Assert.StartsWith("C;", found);
				Assert.Contains("165", found);
			}
		}

		[Fact]
		public void ASecondStartIsRefusedAndTheRunningServerGoesOnAnswering()
		{
			// The provider is already running from the fixture, so a second Start throws and must
			// leave the running listener alone.
			Assert.Throws<QuaneRen.Devices.DeviceException>(() => fixture.Provider.RunableService.Start());
			using (TcpClient client = new TcpClient())
			{
				client.Connect(IPAddress.Loopback, fixture.Port);
				client.ReceiveTimeout = 60000;
				Assert.Equal("P;Сыр;12050", Ask(client.GetStream(), "S", KioskBasketFixture.Cheese));
				// Clearing afterwards leaves no open basket behind for other tests that use the
				// shared fixture.
				Assert.Equal("", Ask(client.GetStream(), "C"));
			}
		}
	}
}
