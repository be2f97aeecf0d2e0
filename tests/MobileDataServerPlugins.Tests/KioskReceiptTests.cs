/*
 * Tests the kiosk receipt in two ways: over the wire, and as a saved basket built in-process, both
 * against a database made from the till's schema script. The fixture creates that database, points
 * the process-wide settings file at it, and starts a session manager that knows one kiosk
 * terminal. Its Dispose stops the manager and reloads the usual settings file. The first test
 * opens a socket and sends receipt requests through Exchange, which stamps each packet's header
 * and reads back one length-prefixed answer, and Items decodes the item list that comes back. The
 * second test builds a SimpleReceipt directly and restores it from bytes.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using Npgsql;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.MP2003.MobileDataServer.Service.Common;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;
using QuaneRen.MP2003.Wrappers;
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// The kiosk receipt (081 over 133's KioskReceipt, 113's SimpleReceipt on 181's domain): a fresh database
	/// (qr_recv_kiosk) of the till's PostgreSQL script with 133's MDSRECEIPTSETT naming the kiosks' cash profile 1, milk
	/// (45.00) and cheese (120.50) with barcodes; the PDT server of 078 on a free 127.0.0.1 port, KIOSK2 of sales area 1,
	/// the services' system 7. The settings file points at the database while the test runs.
	/// </summary>
	public sealed class KioskReceiptFixture : IDisposable
	{
		public const string DbName = "qr_recv_kiosk";
		public const string Milk = "4600000000017";
		public const string Cheese = "4600000000024";

		public readonly SessionManager Manager;
		public readonly int Port;

		public KioskReceiptFixture()
		{
			// Pooling is off, so every disposed connection is really closed and no idle connection
			// stays on the database.
			string server = "Host=127.0.0.1;Port=54329;Username=" + MdsHost.Login + ";Password=" + MdsHost.Password + ";Pooling=false;";
			using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=postgres"))
			{
				conn.Open();
				new NpgsqlCommand("DROP DATABASE IF EXISTS " + DbName + " WITH (FORCE)", conn).ExecuteNonQuery();
				new NpgsqlCommand("CREATE DATABASE " + DbName + " ENCODING 'UTF8' TEMPLATE template0", conn).ExecuteNonQuery();
			}
			DirectoryInfo root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
			// Walks up from the binaries' folder to the one that holds 098_QuaneRen, the
			// repository root.
			while (!Directory.Exists(Path.Combine(root.FullName, "098_QuaneRen")))
				root = root.Parent;
			using (NpgsqlConnection conn = new NpgsqlConnection(server + "Database=" + DbName))
			{
				conn.Open();
				// The schema script runs as one command on the new database, before the rows that
				// need its tables.
				new NpgsqlCommand(File.ReadAllText(Path.Combine(root.FullName, "098_QuaneRen", "Data", "PostgreSQL", "CashDesk", "CreateShema.sql")), conn).ExecuteNonQuery();
				// MDSRECEIPTSETT is created here, not by the script, and its CashProfileIDKey row
				// names cash profile 1, the profile used by the local profile of sales area 1. The
				// prices 4500 and 12050 appear in the tests as 45.00 and 120.50.
				new NpgsqlCommand(
					"CREATE TABLE MDSRECEIPTSETT (CFGKEY varchar(64) NOT NULL PRIMARY KEY, CFGVALUE varchar(255));" +
					"INSERT INTO MDSRECEIPTSETT VALUES ('CashProfileIDKey', '1');" +
					"INSERT INTO CASHPROFILE (CASHPROFILEID, CASHPROFILENAME) VALUES (1, 'Киоск');" +
					"INSERT INTO LOCALPROFILE (PROFILEID, PROFILENAME, ISCURRENT, SAREAID, CASHDESKID, CASHDESKNAME, CASHPROFILEID) VALUES (1, 'Киоск', 1, 1, 7, 'Киоск 7', 1);" +
					"INSERT INTO UNIT (UNITID, UNITNAME) VALUES (1, 'шт');" +
					"INSERT INTO ART (ARTID, ARTCODE, ARTNAME, ARTSNAME, GRPID) VALUES (1, 100, 'Молоко', 'Молоко', 1), (2, 200, 'Сыр', 'Сыр', 1);" +
					"INSERT INTO PACK (PACKID, ARTID, PACKNAME, ISDEFAULT, UNITID) VALUES (10, 1, 'бут.', 1, 1), (20, 2, 'уп.', 1, 1);" +
					"INSERT INTO EXBARC (EXBARCID, EXBARCBODY, PACKID) VALUES (1, '" + Milk + "', 10), (2, '" + Cheese + "', 20);" +
					"INSERT INTO PACKPRC (PACKID, PRCLEVELID, PACKPRICE, PACKMINPRICE) VALUES (10, 1, 4500, 0), (20, 1, 12050, 0);", conn).ExecuteNonQuery();
			}
			// The settings are switched to a temporary file, and every parameter the database
			// gateways read is set there.
			FileSettings.Init(Path.Combine(Path.GetTempPath(), "qr_recv_kiosk.xml"));
			FileSettings.SetParameter(DBConst.dbType, DBType.PostgreSQL.ToString());
			FileSettings.SetParameter(DBConst.srvLocation, MdsHost.Server);
			FileSettings.SetParameter(DBConst.dbName, DbName);
			FileSettings.SetParameter(DBConst.login, MdsHost.Login);
			FileSettings.SetParameter(DBConst.psw, MdsHost.Password, true);

			Manager = new SessionManager(SessionManagerModeEnum.eMobileDataServer);
			Hashtable settings = new Hashtable();
			ServiceSettingsCommon common = new ServiceSettingsCommon(DocumentsFixture.SystemID);
			settings[common.GetType().ToString()] = common;
			Manager.Settings = settings;
			// KIOSK2 is the only known terminal, registered with 1, the same sales area as the
			// local profile.
			Manager.SessionClientIDList["KIOSK2"] = new SessionClientIDList.ClientInfo(1);
			SocketServer listener = new SocketServer("127.0.0.1", 0);
			Manager.DeviceManager.Add(listener);
			Manager.Start();
			Manager.DeviceManager.StartService();
			Port = listener.LocalPort;
		}

		public void Dispose()
		{
			Manager.Stop();
			// the other tests of the process find their settings file again
			string mds = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MobileDataServer.xml");
			if (File.Exists(mds))
				FileSettings.Init(mds);
		}
	}

	/// <summary>The kiosk receipt: a new receipt, items added by barcode, one cancelled, the sums.</summary>
	public class KioskReceiptTests : IClassFixture<KioskReceiptFixture>
	{
		/// <summary>
		/// The same encoding value is used to build requests and to read the records of answers.
		/// </summary>
		private const int Encoding = 1200;
		private const int timeout = 10 * 1000 * 1000;
		private readonly KioskReceiptFixture fixture;
		private DeviceStream stream;
		/// <summary>
		/// xUnit creates a new test-class instance for each test, so packetId starts at 0 and
		/// stream is set again in every test.
		/// </summary>
		private int packetId;

		public KioskReceiptTests(KioskReceiptFixture fixture)
		{
			this.fixture = fixture;
		}

		private byte[] Exchange(byte[] packet)
		{
			// Fill writes the kiosk's header fields into the packet that was already built, and
			// each request takes the next packet ID, starting from 0.
			CommonPacketParser.Fill(packet, new PDTID("KIOSK2"), new StationID("ST2"), new ContextID(11),
				new PacketID(packetId++), new PacketType(PacketTypeEnum.BUSNESS_LOGIC_REQ));
			stream.Write(packet, 0, packet.Length, timeout);
			// The answer is read in two steps, the length field first and then the rest. The
			// length counts the whole packet including that field, so a length of 120 with an
			// n-byte field leaves 120 - n bytes to read after the copy.
			byte[] length = new byte[CommonPacketParser.PacketLenSize()];
			stream.Read(length, 0, length.Length, timeout);
			byte[] answer = new byte[CommonPacketParser.GetPacketLength(length).Value];
			length.CopyTo(answer, 0);
			stream.Read(answer, length.Length, answer.Length - length.Length, timeout);
			Assert.True(CommonPacketParser.CheckCrc16(answer));
			return answer;
		}

		private Field[][] Items(ReceiptDataTypeEnum command, string code)
		{
			// The item list must come back as one eReceiptItems packet with end of data set. Its
			// records start after the common header of DataCommonPackParser.Size bytes.
			byte[] answer = Exchange(DataPackParserReceipt.GetUniqueInstance().CreateCodePacket(command, code, Encoding));
			Assert.Equal((int)ReceiptDataTypeEnum.eReceiptItems, DataCommonPackParser.GetDataType(answer).Value);
			Assert.True(DataCommonPackParser.GetIsEof(answer).Value);
			PacketFieldProp[] props;
			return TableDataParser.ReadRecordSet(answer, DataCommonPackParser.Size, Encoding, out props);
		}

		private static string Text(Field[] record, ReceiptFieldsEnum field)
		{
			// Fields are read by position, with the enum's value used as the column index.
			return (string)record[(int)field].ObjectValue;
		}

		private static decimal Sum(Field[] record, ReceiptFieldsEnum field)
		{
			// Sums come as text with a decimal comma and may have spaces between digit groups, so
			// "1 165,50" is parsed as 1165.50.
			return decimal.Parse(Text(record, field).Replace(',', '.').Replace(" ", ""), CultureInfo.InvariantCulture);
		}

		[Fact]
		public void KioskOpensAReceiptAddsByBarcodeCancelsAnItemAndGetsTheSums()
		{
			SocketClient client = new SocketClient(new SocketClient.Params("127.0.0.1", fixture.Port));
			client.Connect();
			try
			{
				stream = client.GetStream();

				// An eReceiptNew request opens the receipt that the later requests on this
				// connection add to.
				byte[] created = Exchange(DataCommonPackParser.CreatePacket(new OperationType((int)PacketOperEnum.eReceipt),
					new DataType((int)ReceiptDataTypeEnum.eReceiptNew), new PacketCurNumber(0), new PacketIsEof(true), new PacketEncoding(Encoding), 0));
				Assert.True(DataCommonPackParser.GetIsEof(created).Value);

				Field[][] items = Items(ReceiptDataTypeEnum.eReceiptAddItem, KioskReceiptFixture.Milk);
				Assert.Single(items);
				Assert.Equal("Молоко", Text(items[0], ReceiptFieldsEnum.eArticleName));
				Assert.Equal("100", Text(items[0], ReceiptFieldsEnum.eArticleCode));
				Assert.Equal("бут.", Text(items[0], ReceiptFieldsEnum.eUnitName));
				Assert.Equal(45.00m, Sum(items[0], ReceiptFieldsEnum.eReceiptSum));

				items = Items(ReceiptDataTypeEnum.eReceiptAddItem, KioskReceiptFixture.Cheese);
				Assert.Equal(2, items.Length);
				Assert.Equal(120.50m, Sum(items[1], ReceiptFieldsEnum.eTotalCost));
				// 165.50 is 45.00 + 120.50, the running total carried on the newest item record.
				Assert.Equal(165.50m, Sum(items[1], ReceiptFieldsEnum.eReceiptSum));

				// the cancelled line stays in the list; the sum is the rest
				items = Items(ReceiptDataTypeEnum.eReceiptCancelItem, KioskReceiptFixture.Milk);
				Assert.Equal(2, items.Length);
				Assert.Equal(120.50m, Sum(items[0], ReceiptFieldsEnum.eReceiptSum));

				// an unknown barcode: the domain's not-found text, the receipt unchanged
				byte[] error = Exchange(DataPackParserReceipt.GetUniqueInstance().CreateCodePacket(ReceiptDataTypeEnum.eReceiptAddItem, "999", Encoding));
				Assert.NotEqual((int)ReceiptDataTypeEnum.eReceiptItems, DataCommonPackParser.GetDataType(error).Value);
				Assert.Contains("999", MessageDataPackParser.GetMessage(error));
				// cancelling a code the receipt doesn't hold: the wrapper's not-found text
				error = Exchange(DataPackParserReceipt.GetUniqueInstance().CreateCodePacket(ReceiptDataTypeEnum.eReceiptCancelItem, "777", Encoding));
				Assert.Equal("Строка чека не найдена.", MessageDataPackParser.GetMessage(error));
				items = Items(ReceiptDataTypeEnum.eReceiptAddItem, KioskReceiptFixture.Cheese);
				// After the two failed requests the receipt still has two lines, so another cheese
				// makes three. Its sum is 120.50 + 120.50 = 241.00, since the cancelled milk
				// counts for nothing.
				Assert.Equal(3, items.Length);
				Assert.Equal(241.00m, Sum(items[2], ReceiptFieldsEnum.eReceiptSum));
			}
			finally
			{
				// The socket is closed even when an assertion fails.
				client.Close();
			}
		}

		/// <summary>
		/// Postponing keeps the basket as bytes (113's SerializeReceipt, as 128 stores it on the data server);
		/// a receipt made from them has its lines and sum.
		/// </summary>
		[Fact]
		public void BasketKeptAsBytesComesBackWithItsLines()
		{
			// No socket is used here, and the receipt is built in-process while the fixture's
			// settings name its database.
			SimpleReceipt basket = new SimpleReceipt(0, 1, DocumentsFixture.SystemID, 0, "", 0, SystemType.KioskMDS, 1);
			Assert.True(basket.Open());
			Assert.True(basket.AddReceiptItem(KioskReceiptFixture.Cheese));
			// Cheese is added before milk, so milk is line index 1 after the restore.
			Assert.True(basket.AddReceiptItem(KioskReceiptFixture.Milk));
			// The basket is serialized before CancelReceipt ends the original, and those bytes
			// alone rebuild the second receipt.
			byte[] data = basket.SerializeReceipt();
			basket.CancelReceipt();

			SimpleReceipt restored = new SimpleReceipt(0, 1, DocumentsFixture.SystemID, 0, "", 0, data, null, SystemType.KioskMDS, 1);
			Assert.Equal(2, restored.ItemsCount);
			// 16550 is 12050 + 4500, and one more milk raises it to 21050.
			Assert.Equal(new Money(16550L), restored.ReceiptSum);
			Assert.Equal("Молоко", restored.GetReceiptItems()[1].ArticleName);
			Assert.True(restored.AddReceiptItem(KioskReceiptFixture.Milk));
			Assert.Equal(new Money(21050L), restored.ReceiptSum);
			restored.CancelReceipt();
		}
	}
}
