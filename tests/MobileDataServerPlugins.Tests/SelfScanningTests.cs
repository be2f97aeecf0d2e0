/*
 * Tests the self-scanning host plug-in over HTTP. The fixture builds a fresh database from the
 * till script plus the MDSCFG and MDSICHECKCFG tables cut out of the data-server script. It seeds
 * two priced articles with barcodes, the cash profile and a free port, then points the settings
 * file and the process-wide till data holder at that database, keeping the previous one so Dispose
 * can reconnect it. Ask wraps a message in the service namespace, gzips and POSTs it, then parses
 * the answer and checks that its root mirrors the request's name. Each test uses its own session
 * id so baskets held by the one running host stay apart. Status, Total and Items read the common
 * answer elements.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.MP2003.MobileDataServer.Service;
using Xunit;
using TillData = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// The self-scanning host (131 MSE_TOSHIBA_SERVISE over 113's SimpleReceipt, 181's work day): a fresh database
	/// (qr_ssh_mds) of the till's PostgreSQL script with the server's MDSCFG and MDSICHECKCFG (the MSE cash profile 1 and
	/// the host's port, a free one of 127.0.0.1), milk (45.00) and cheese (120.50) with barcodes. The plug-in is started as
	/// 082's Plugin starts it; the till data holder of the process works on this database while the tests run.
	/// </summary>
	public sealed class SelfScanningFixture : IDisposable
	{
		public const string DbName = "qr_ssh_mds";
		public const string Milk = "4600000000017";
		public const string Cheese = "4600000000024";
		/// <summary>
		/// Every request and answer element lives in this namespace; the tests prefix element names
		/// with it through ns.
		/// </summary>
		public const string Ns = "http://www.toshiba-eu.com/2013/service/mse";
		/// <summary>
		/// A free loopback port, stored as MSEPLUGINPROFILESERVERPORTNUMBER so the host listens
		/// where Ask posts.
		/// </summary>
		public readonly int Port;
		public readonly IMDSServiceProvider Provider;
		/// <summary>
		/// The till data holder's database before this fixture, read before Connect so that Dispose
		/// can reconnect it; when it is null, nothing is restored.
		/// </summary>
		private readonly QuaneRen.MP2003.DataProviders.IMPDataBase previousTillDb;

		public SelfScanningFixture()
		{
			// The drop and create run on the maintenance database, since a database cannot be
			// dropped while connected to it.
			using (NpgsqlConnection conn = Open("postgres"))
			{
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks up from the test binaries until a folder holding 098_QuaneRen is found; if no
			// ancestor holds it, root becomes null and the loop throws.
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			string scripts = Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL");
			string mds = File.ReadAllText(Path.Combine(scripts, "MobileDataServer", "CreateShema.sql"), Encoding.GetEncoding(1251));
			Port = FreePort();
			using (NpgsqlConnection conn = Open(DbName))
			{
				new NpgsqlCommand(File.ReadAllText(Path.Combine(scripts, "CashDesk", "CreateShema.sql")), conn).ExecuteNonQuery();
				// PACKPRC holds 4500 and 12050, which the answers show as 45.00 and 120.50.
				// MSEPLUGINPROFILEID '1' names CASHPROFILE 1; the no-profile test deletes and
				// restores exactly this key.
				new NpgsqlCommand(Table(mds, "MDSCFG") + Table(mds, "MDSICHECKCFG") +
					"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Self-scanning');" +
					"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID) VALUES (1, 'Self-scanning', 1, 1, 8, 'Self-scanning 8', 1);" +
					"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
					"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1), (2, 200, 'Сыр', 'Сыр', 1);" +
					"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1), (20, 2, 'уп.', 1, 1);" +
					"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10), (2, '" + Cheese + "', 20);" +
					"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0), (20, 1, 12050, 0);" +
					"INSERT INTO MDSICHECKCFG (KEY, VALUE) VALUES ('MSEPLUGINPROFILEID', '1'), ('MSEPLUGINPROFILESERVERPORTNUMBER', '" + Port + "')," +
					"('MSEPLUGINPROFILESYSTEMID', '8');", conn).ExecuteNonQuery();
			}

			// A temporary settings file for this database, so the host's MobileDataServer.xml is
			// left as it is until Dispose switches back.
			FileSettings.Init(Path.Combine(Path.GetTempPath(), DbName + ".xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, MdsHost.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, MdsHost.Login);
			FileSettings.SetParameter(DBConst.psw, MdsHost.Password, true);
			// the process's one till data holder (the work days, 113's receipts) on this database, given back at the end
			previousTillDb = TillData.GetUniqueInstance().LocalDB;
			// Called after FileSettings points at this database. It is passed a null table, unlike
			// the kiosk fixture, which passes the settings explicitly.
			TillData.GetUniqueInstance().Connect((Hashtable)null);

			// StartPlugin hands over an empty ServiceContainer; no work-day manager is registered
			// here.
			Provider = MdsHost.StartPlugin(new ServerMsePlugin.MseServiceProvider());
		}

		/// <summary>
		/// Cuts one CREATE TABLE statement out of the script: the lazy .*? spans lines up to the
		/// first newline followed by ");". It returns an empty string when the table is not found.
		/// </summary>
		static string Table(string script, string table)
		{
			return Regex.Match(script, @"CREATE TABLE (IF NOT EXISTS )?" + table + @" \(.*?\n\);", RegexOptions.Singleline).Value;
		}

		/// <summary>
		/// Returns an already open connection; the caller owns it and must dispose it.
		/// </summary>
		public static NpgsqlConnection Open(string db)
		{
			NpgsqlConnection conn = new NpgsqlConnection("Host=127.0.0.1;Port=54329;Username=" + MdsHost.Login + ";Password=" +
				MdsHost.Password + ";Pooling=false;Database=" + db);
			conn.Open();
			return conn;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>A self-scanning client's request: the message gzipped, POSTed to the host's path; the gzipped answer.</summary>
		public XElement Ask(string message, string sessionId, string body, string attributes = "")
		{
			string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + message + " xmlns=\"" + Ns +
				"\" VersionMajor=\"1\" VersionMinor=\"0\" VersionRevision=\"0\"" + attributes + "><SessionId>" + sessionId +
				"</SessionId><RetailStoreId>1</RetailStoreId>" + body + "</" + message + ">";
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + Port + "/IntegratorHost/WebService/service.do/msehost/");
			request.Method = "POST";
			// No proxy, so the loopback request goes straight to the host.
			request.Proxy = null;
			request.Timeout = 60000;
			request.ContentType = "text/xml; charset=utf-8";
			// The header tells the host that the body is gzipped. AutomaticDecompression both asks
			// for a gzipped answer and inflates it before the reader sees it.
			request.Headers["Content-Encoding"] = "gzip";
			request.AutomaticDecompression = DecompressionMethods.GZip;
			MemoryStream packed = new MemoryStream();
			// Disposing the GZipStream writes its final block and footer into packed; ToArray
			// still works on the closed MemoryStream.
			using (GZipStream gz = new GZipStream(packed, CompressionMode.Compress))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(xml);
				gz.Write(bytes, 0, bytes.Length);
			}
			byte[] content = packed.ToArray();
			// The length must be set before GetRequestStream, because the body is sent with a
			// fixed Content-Length.
			request.ContentLength = content.Length;
			using (Stream stream = request.GetRequestStream())
				stream.Write(content, 0, content.Length);
			using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
			using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
			{
				XElement answer = XDocument.Parse(reader.ReadToEnd()).Root;
				// For example, HostAddSaleItemRequest must be answered by HostAddSaleItemResponse.
				Assert.Equal(message.Replace("Request", "Response"), answer.Name.LocalName);
				return answer;
			}
		}

		public void Dispose()
		{
			// Stops the HTTP listener before the till data holder is switched back.
			Provider.RunableService.Stop();
			if (previousTillDb != null)
				TillData.GetUniqueInstance().Connect(previousTillDb);
			string mds = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml");
			if (File.Exists(mds))
				FileSettings.Init(mds);
		}
	}

	/// <summary>Self-scanning: a client of 131's host starts shopping, adds items by barcode, reads the totals, ends.</summary>
	public class SelfScanningTests : IClassFixture<SelfScanningFixture>
	{
		private static readonly XNamespace ns = SelfScanningFixture.Ns;
		private readonly SelfScanningFixture host;

		public SelfScanningTests(SelfScanningFixture host)
		{
			this.host = host;
		}

		/// <summary>
		/// The sequence number is the client's line id that later voids refer to; the count goes
		/// into the root's Count attribute.
		/// </summary>
		private XElement Add(string session, int sequence, string barcode, int count = 1)
		{
			return host.Ask("HostAddSaleItemRequest", session, "<SequenceNumber>" + sequence + "</SequenceNumber><RawBarcode>" + barcode + "</RawBarcode>",
				" Count=\"" + count + "\"");
		}

		private XElement Totals(string session)
		{
			return host.Ask("HostGetTransactionTotalsRequest", session, "");
		}

		[Fact]
		public void ClientStartsShoppingAddsItemsByBarcodeGetsTheTotalsAndEnds()
		{
			Assert.Equal(0, Status(host.Ask("HostStartShoppingTripRequest", "trip-1", "")));

			XElement milk = Add("trip-1", 1, SelfScanningFixture.Milk);
			Assert.Equal(0, Status(milk));
			Assert.Equal("Valid", (string)milk.Element(ns + "ItemStatus"));
			XElement item = milk.Element(ns + "Item");
			Assert.Equal("Молоко", (string)item.Element(ns + "Description"));
			Assert.Equal(45.00m, (decimal)item.Element(ns + "ItemAmount"));
			Assert.Equal("10:U", (string)item.Element(ns + "Barcode"));
			// The running total comes back with every added item, not only in a totals request.
			Assert.Equal(45.00m, Total(milk));

			// the message's count: two packs of cheese on one line
			XElement cheese = Add("trip-1", 2, SelfScanningFixture.Cheese, 2);
			Assert.Equal(2, (int)cheese.Element(ns + "Item").Element(ns + "Count"));
			// Two packs make one line: 2 × 120.50 = 241.00.
			Assert.Equal(241.00m, (decimal)cheese.Element(ns + "Item").Element(ns + "ItemAmount"));

			XElement totals = Totals("trip-1");
			Assert.Equal(0, Status(totals));
			// Trip total: 45.00 + 241.00 = 286.00, over two lines.
			Assert.Equal(286.00m, Total(totals));
			Assert.Equal(2, Items(totals));

			XElement end = host.Ask("HostEndShoppingTripRequest", "trip-1",
				"<Transaction><TransactionContext><TransactionId>17</TransactionId></TransactionContext></Transaction>");
			Assert.Equal(0, Status(end));
			// the trip is over: the host holds no basket for it
			Assert.Equal(0m, Total(Totals("trip-1")));
		}

		[Fact]
		public void AnUnknownBarcodeIsAnUnknownItemAndAnItemsInformationAddsNothing()
		{
			host.Ask("HostStartShoppingTripRequest", "trip-2", "");
			Add("trip-2", 1, SelfScanningFixture.Milk);

			XElement unknown = Add("trip-2", 2, "2999999999999");
			// An unknown barcode still gets status 0; the refusal is carried in ItemStatus, and
			// the basket stays at one item worth 45.00.
			Assert.Equal(0, Status(unknown));
			Assert.Equal("UnknownItem", (string)unknown.Element(ns + "ItemStatus"));
			Assert.Equal(45.00m, Total(unknown));
			Assert.Equal(1, Items(unknown));

			XElement info = host.Ask("HostGetItemInformationRequest", "trip-2", "<RawBarcode>" + SelfScanningFixture.Cheese + "</RawBarcode>");
			Assert.Equal("Valid", (string)info.Element(ns + "ItemStatus"));
			Assert.Equal("Сыр", (string)info.Element(ns + "Item").Element(ns + "Description"));
			Assert.Equal(120.50m, (decimal)info.Element(ns + "Item").Element(ns + "UnitAmount"));
			// the information is not a sale: the basket keeps the milk alone
			Assert.Equal(45.00m, Total(Totals("trip-2")));
		}

		[Fact]
		public void AVoidedLineLeavesTheTotalsAndAWrongCountOrLineIsRefused()
		{
			host.Ask("HostStartShoppingTripRequest", "trip-3", "");
			Add("trip-3", 1, SelfScanningFixture.Milk);
			Add("trip-3", 2, SelfScanningFixture.Cheese, 2);

			// the line is known by the client's sequence number; the count must not exceed the line's
			XElement wrongCount = host.Ask("HostVoidTransactionLineRequest", "trip-3", "<OriginalSaleLine><SequenceNumber>2</SequenceNumber></OriginalSaleLine><VoidCount>3</VoidCount>");
			Assert.Equal(1, Status(wrongCount));
			Assert.Equal("InvalidCount", (string)wrongCount.Element(ns + "ItemStatus"));
			// No line carries sequence number 9, so the void gets status 1 and UnknownItem.
			XElement noLine = host.Ask("HostVoidTransactionLineRequest", "trip-3", "<OriginalSaleLine><SequenceNumber>9</SequenceNumber></OriginalSaleLine><VoidCount>1</VoidCount>");
			Assert.Equal(1, Status(noLine));
			Assert.Equal("UnknownItem", (string)noLine.Element(ns + "ItemStatus"));

			XElement voided = host.Ask("HostVoidTransactionLineRequest", "trip-3", "<OriginalSaleLine><SequenceNumber>2</SequenceNumber></OriginalSaleLine><VoidCount>2</VoidCount>");
			Assert.Equal(0, Status(voided));
			Assert.Equal(241.00m, (decimal)voided.Element(ns + "VoidedItem").Element(ns + "ItemAmount"));
			Assert.Equal(45.00m, Total(voided));
			Assert.Equal(1, Items(voided));

			// a void of one of the line's two packs takes that pack off the basket
			Add("trip-3", 3, SelfScanningFixture.Cheese, 2);
			XElement part = host.Ask("HostVoidTransactionLineRequest", "trip-3", "<OriginalSaleLine><SequenceNumber>3</SequenceNumber></OriginalSaleLine><VoidCount>1</VoidCount>");
			Assert.Equal(0, Status(part));
			Assert.Equal(120.50m, (decimal)part.Element(ns + "VoidedItem").Element(ns + "ItemAmount"));
			Assert.Equal(165.50m, Total(part));
			Assert.Equal(165.50m, Total(Totals("trip-3")));
		}

		[Fact]
		public void ATripNotStartedFailsARestartDropsTheBasketAndACancelGivesItsLastTotals()
		{
			// A session that was never started refuses an added item with status 1.
			Assert.Equal(1, Status(Add("never-started", 1, SelfScanningFixture.Milk)));

			host.Ask("HostStartShoppingTripRequest", "trip-4", "");
			Add("trip-4", 1, SelfScanningFixture.Milk);
			host.Ask("HostStartShoppingTripRequest", "trip-4", "");
			// Starting a running session again empties its basket.
			Assert.Equal(0m, Total(Totals("trip-4")));

			// Sequence number 1 is used again after the restart, on the emptied basket.
			Add("trip-4", 1, SelfScanningFixture.Cheese);
			XElement cancel = host.Ask("HostCancelShoppingTripRequest", "trip-4", "");
			Assert.Equal(0, Status(cancel));
			// The cancel answer carries the basket's totals just before the cancel: one cheese,
			// 120.50.
			Assert.Equal(120.50m, Total(cancel));
			// After the cancel, the session counts as not started, so adding fails.
			Assert.Equal(1, Status(Add("trip-4", 2, SelfScanningFixture.Milk)));
		}

		[Fact]
		public void WithoutACashProfileTheHostDoesNotStartNorListen()
		{
			// The shared host is stopped first, so the next Start reads the configuration again.
			host.Provider.RunableService.Stop();
			try
			{
				using (NpgsqlConnection conn = SelfScanningFixture.Open(SelfScanningFixture.DbName))
					new NpgsqlCommand("DELETE FROM MDSICHECKCFG WHERE KEY = 'MSEPLUGINPROFILEID'", conn).ExecuteNonQuery();
				Assert.Throws<MPException>(() => host.Provider.RunableService.Start());
				Assert.False(host.Provider.RunableService.IsRunning);
				using (TcpClient client = new TcpClient())
					Assert.Throws<SocketException>(() => client.Connect(IPAddress.Loopback, host.Port));
			}
			finally
			{
				// Restoring the key and restarting in finally leaves a running host for the other
				// tests that share the fixture, even when an assertion above fails.
				using (NpgsqlConnection conn = SelfScanningFixture.Open(SelfScanningFixture.DbName))
					new NpgsqlCommand("INSERT INTO MDSICHECKCFG (KEY, VALUE) VALUES ('MSEPLUGINPROFILEID', '1')", conn).ExecuteNonQuery();
				host.Provider.RunableService.Start();
			}
		}

		[Fact]
		public void ARequestWithoutABodyGetsAServerErrorAtOnce()
		{
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + host.Port + "/IntegratorHost/WebService/service.do/msehost/");
			request.Method = "POST";
			request.Proxy = null;
			// The short timeout makes a host that hangs on an empty body fail the test instead of
			// answering late.
			request.Timeout = 10000;
			request.ContentLength = 0;
			WebException error = Assert.Throws<WebException>(() => request.GetResponse().Close());
			Assert.Equal(WebExceptionStatus.ProtocolError, error.Status);
			Assert.Equal(HttpStatusCode.InternalServerError, ((HttpWebResponse)error.Response).StatusCode);
		}

		private static int Status(XElement answer)
		{
			// The explicit cast throws when the element is missing, so an answer without the
			// element fails the test instead of reading as 0.
			return (int)answer.Element(ns + "StatusCode");
		}

		private static decimal Total(XElement answer)
		{
			return (decimal)answer.Element(ns + "TransactionTotals").Element(ns + "TotalDisplayAmount");
		}

		private static int Items(XElement answer)
		{
			return (int)answer.Element(ns + "TransactionTotals").Element(ns + "NumberOfItems");
		}
	}
}
