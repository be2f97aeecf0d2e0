/*
 * Runs the mobile data server's session handling end to end over a loopback socket. A class
 * fixture starts one session manager with a socket listener and four known terminal IDs. Each test
 * drives its own PDT client connection with a distinct terminal ID, so the sessions never mix.
 * EchoOperation is registered for operation code 77 and shows what the server hands an operation:
 * the request's table, the client's ID and its sales area. The tests cover a served request and
 * its end of session, a CRC failure, an unknown terminal and an operation code that no class
 * serves.
 */
using System;
using System.Data;
using System.Threading;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.MP2003.MobileDataServer.Proxy;
using QuaneRen.MP2003.MobileDataServer.ProxyManager;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;
using Xunit;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// An operation of the test assembly, for the server's DLL scan to find: it answers a query
	/// table with the same rows and the terminal's ID and sales area in a column of its own.
	/// </summary>
	[ServerOperation((PacketOperEnum)EchoOperation.Operation)]
	public class EchoOperation : BusinessLogicServerOperation
	{
		public const int Operation = 77;

		public override byte[] Process(byte[] packet)
		{
			// The request's table is read straight from the packet, and the reply is built with
			// the request's own encoding.
			DataTable table = TableParser.GetTable(packet);
			table.Columns.Add("ECHO", typeof(string));
			// Every row gets the same value. For example, terminal PDT1 was registered with
			// ClientInfo(11), so its rows read "PDT1/11".
			foreach (DataRow row in table.Rows)
				row["ECHO"] = ClientID + "/" + ClientInfo.SAreaID;
			// The reply goes out as a single packet, numbered 0 with end of data set, so the
			// client needs only one read.
			return new TableParser(DataCommonPackParser.GetEncoding(packet).Value).CreatePacket(
				new OperationType(Operation), new DataType(50), new PacketCurNumber(0), new PacketIsEof(true), table);
		}

		protected override void EndOperation()
		{
		}
	}

	/// <summary>
	/// A mobile data server's session manager listening on 127.0.0.1 (a free port), PDT1..PDT4 known.
	/// </summary>
	public sealed class ServerFixture : IDisposable
	{
		public readonly SessionManager Manager;
		public readonly int Port;

		public ServerFixture()
		{
			Manager = new SessionManager(SessionManagerModeEnum.eMobileDataServer);
			// Terminals PDT1 to PDT4 are registered with 11 to 14, the values EchoOperation echoes
			// as the sales area.
			for (int i = 1; i <= 4; i++)
				Manager.SessionClientIDList["PDT" + i] = new SessionClientIDList.ClientInfo(10 + i);
			// Port 0 leaves the choice of a free port to the system, so the real port is read only
			// after the service has started.
			SocketServer server = new SocketServer("127.0.0.1", 0);
			Manager.DeviceManager.Add(server);
			Manager.Start();
			Manager.DeviceManager.StartService();
			Port = server.LocalPort;
		}

		public void Dispose()
		{
			Manager.Stop();
		}
	}

	public class SessionTests : IClassFixture<ServerFixture>
	{
		private readonly ServerFixture fixture;

		public SessionTests(ServerFixture fixture)
		{
			this.fixture = fixture;
		}

		[Fact]
		public void KnownPdtIsServedByTheOperationAndItsEndOfSessionIsApproved()
		{
			Assert.NotEqual(0, fixture.Port);
			using (PdtClient pdt = new PdtClient(fixture.Port))
			{
				pdt.PdtId = "PDT1";
				// The response carries packet ID 0, the ID of this first request, so the end of
				// session below is sent as packet 1.
				byte[] answer = pdt.Exchange(pdt.Query(EchoOperation.Operation));

				Assert.True(CommonPacketParser.CheckCrc16(answer));
				Assert.Equal(PacketTypeEnum.BUSNESS_LOGIC_RSP, CommonPacketParser.GetPacketType(answer).Value);
				Assert.Equal("PDT1", ((FieldString)CommonPacketParser.GetPacketPDTID(answer)).Value);
				Assert.Equal(0, ((Field32)CommonPacketParser.GetPacketID(answer)).Value);
				DataTable table = TableParser.GetTable(answer);
				Assert.Equal("Молоко", table.Rows[0]["NAME"]);
				Assert.Equal("PDT1/11", table.Rows[1]["ECHO"]);

				pdt.NextPacketId = 1;
				byte[] end = pdt.Exchange(pdt.EndOfSession());
				Assert.Equal(PacketTypeEnum.SERVICE, CommonPacketParser.GetPacketType(end).Value);
				Assert.Equal(ServiceCodeEnum.END_OF_SESSION_APPROVED, SrvPackParser.GetServiceCode(end).Value);
			}
		}

		[Fact]
		public void BadCrcGetsThreeRepeatRequestsThenAnErrorPacket()
		{
			using (PdtClient pdt = new PdtClient(fixture.Port))
			{
				pdt.PdtId = "PDT2";
				byte[] broken = pdt.Query(EchoOperation.Operation);
				// Flipping the lowest bit of the last byte keeps the packet's length but makes the
				// server's CRC check fail.
				broken[broken.Length - 1] ^= 0x01;

				// The same broken packet is sent again each time. The first three sends get a
				// repeat request, the fourth gets an error packet, and then the server closes the
				// connection, so the next read throws.
				for (int i = 0; i < 3; i++)
				{
					byte[] repeat = pdt.Exchange(broken);
					Assert.True(CommonPacketParser.CheckCrc16(repeat));
					Assert.Equal(PacketTypeEnum.SERVICE, CommonPacketParser.GetPacketType(repeat).Value);
					Assert.Equal(ServiceCodeEnum.REPSNSE_REQ, SrvPackParser.GetServiceCode(repeat).Value);
				}

				byte[] error = pdt.Exchange(broken);
				Assert.Equal(PacketTypeEnum.ERROR, CommonPacketParser.GetPacketType(error).Value);
				Assert.Equal("Неверная контрольная сумма", ((FieldString)ErrPackParser.GetErrMessage(error)).Value);
				Assert.Throws<SocketDeviceException>(() => pdt.Receive());
			}
		}

		[Fact]
		public void UnknownPdtGetsAnErrorPacketAndTheServerKeepsServing()
		{
			using (PdtClient stranger = new PdtClient(fixture.Port))
			{
				stranger.PdtId = "PDT-UNKNOWN";
				// An unregistered terminal ID gets an error naming it and its connection is
				// closed. The second client afterwards shows the listener still accepts and
				// serves.
				byte[] error = stranger.Exchange(stranger.Query(EchoOperation.Operation));
				Assert.Equal(PacketTypeEnum.ERROR, CommonPacketParser.GetPacketType(error).Value);
				Assert.Equal("Неизвестный идентификатор устройства PDT-UNKNOWN", ((FieldString)ErrPackParser.GetErrMessage(error)).Value);
				Assert.Throws<SocketDeviceException>(() => stranger.Receive());
			}

			using (PdtClient pdt = new PdtClient(fixture.Port))
			{
				pdt.PdtId = "PDT3";
				byte[] answer = pdt.Exchange(pdt.Query(EchoOperation.Operation));
				Assert.Equal(PacketTypeEnum.BUSNESS_LOGIC_RSP, CommonPacketParser.GetPacketType(answer).Value);
			}
		}

		[Fact]
		public void OperationNoPluginServesEndsTheSession()
		{
			using (PdtClient pdt = new PdtClient(fixture.Port))
			{
				pdt.PdtId = "PDT4";
				// No operation class serves code 99, so the server sends nothing back and drops
				// the connection, while the manager itself keeps running.
				pdt.Send(pdt.Query(99));
				Assert.Throws<SocketDeviceException>(() => pdt.Receive());
			}
			Assert.True(fixture.Manager.IsRunning);
		}
	}
}
