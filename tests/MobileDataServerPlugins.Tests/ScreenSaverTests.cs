/*
 * Checks the kiosk screen saver exchange end to end over a real socket. ScreenSaverFixture writes
 * the saver's settings and a picture folder, then starts a session manager with a socket server on
 * a port that the system picks. The tests send binary packets through Exchange, which stamps the
 * common header, sends the packet, reads the length-prefixed answer and checks its CRC. A file
 * arrives as a chain of chunks: each further chunk is requested by a confirm that echoes the
 * current number of the chunk just received, until a chunk is marked end of file.
 */
using System;
using System.Collections;
using System.IO;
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
using Xunit;

namespace MobileDataServerPlugins.Tests
{
	/// <summary>
	/// The kiosk screen saver (081 over 133's settings, MDSRECEIPTSETT of the server's database): a folder of two
	/// pictures, one of them larger than a packet; the PDT server of 078 on a free 127.0.0.1 port, KIOSK1 known.
	/// </summary>
	public sealed class ScreenSaverFixture : IDisposable
	{
		public readonly SessionManager Manager;
		public readonly int Port;
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "qr_mds_scrsaver_" + Guid.NewGuid().ToString("N"));
		/// <summary>
		/// 40000 bytes filled from a Random with a fixed seed, so the content is the same on every
		/// run; the file is too large for one packet and arrives in several chunks.
		/// </summary>
		public readonly byte[] Picture = new byte[40000];

		public ScreenSaverFixture()
		{
			Directory.CreateDirectory(Folder);
			new Random(5).NextBytes(Picture);
			File.WriteAllBytes(Path.Combine(Folder, "big.jpg"), Picture);
			File.WriteAllBytes(Path.Combine(Folder, "small.png"), new byte[] { 1, 2, 3 });
			MdsHost.EnsureDatabase();
			// Replaces all of the saver's settings: this folder, shown, time 3 and interval 7,
			// which the times answer is checked against.
			MdsHost.Execute("DELETE FROM MDSRECEIPTSETT; INSERT INTO MDSRECEIPTSETT VALUES ('ScrSaverDirPath', '" + Folder +
				"'), ('ScrSaverShow', 'true'), ('ScrSaverTime', '3'), ('ScrSaverInterval', '7'), ('TurnOffScaner', 'false')");

			Manager = new SessionManager(SessionManagerModeEnum.eMobileDataServer);
			Hashtable settings = new Hashtable();
			ServiceSettingsCommon common = new ServiceSettingsCommon(DocumentsFixture.SystemID);
			// The common settings are stored in the table under their type's name string.
			settings[common.GetType().ToString()] = common;
			Manager.Settings = settings;
			// KIOSK1 is registered as a client, and Exchange sends every packet under this id.
			Manager.SessionClientIDList["KIOSK1"] = new SessionClientIDList.ClientInfo(1);
			// Port 0 lets the system choose the port, and LocalPort is read after StartService.
			SocketServer server = new SocketServer("127.0.0.1", 0);
			Manager.DeviceManager.Add(server);
			Manager.Start();
			Manager.DeviceManager.StartService();
			Port = server.LocalPort;
		}

		public void Dispose()
		{
			Manager.Stop();
			Directory.Delete(Folder, true);
		}
	}

	/// <summary>The screen saver: the kiosk asks for the saver's times, the file list and a file in chunks.</summary>
	public class ScreenSaverTests : IClassFixture<ScreenSaverFixture>
	{
		/// <summary>
		/// Sent in every request and passed to the parsers that read strings and binary fields
		/// back, so both sides use the same value.
		/// </summary>
		private const int Encoding = 1200;
		private const int timeout = 10 * 1000 * 1000;
		private readonly ScreenSaverFixture fixture;
		private DeviceStream stream;
		/// <summary>
		/// Grows with each exchange, so every request on a test's connection carries a new packet
		/// id.
		/// </summary>
		private int packetId;

		public ScreenSaverTests(ScreenSaverFixture fixture)
		{
			this.fixture = fixture;
		}

		private byte[] Exchange(byte[] packet)
		{
			// Stamps the common header into the built packet before sending it: client KIOSK1,
			// station ST1, context 9, the next packet id and the business logic request type.
			CommonPacketParser.Fill(packet, new PDTID("KIOSK1"), new StationID("ST1"), new ContextID(9),
				new PacketID(packetId++), new PacketType(PacketTypeEnum.BUSNESS_LOGIC_REQ));
			stream.Write(packet, 0, packet.Length, timeout);
			// The length prefix is read first. GetPacketLength gives the size of the whole packet
			// including the prefix, so the prefix is copied in and only the rest is read.
			byte[] length = new byte[CommonPacketParser.PacketLenSize()];
			stream.Read(length, 0, length.Length, timeout);
			byte[] answer = new byte[CommonPacketParser.GetPacketLength(length).Value];
			length.CopyTo(answer, 0);
			stream.Read(answer, length.Length, answer.Length - length.Length, timeout);
			// A bad checksum fails the test before any field is read.
			Assert.True(CommonPacketParser.CheckCrc16(answer));
			return answer;
		}

		private static byte[] Request(RcptScrSvrDataTypeEnum dataType, int curNumber)
		{
			return DataCommonPackParser.CreatePacket(new OperationType((int)PacketOperEnum.eReceiptScrSaver),
				new DataType((int)dataType), new PacketCurNumber(curNumber), new PacketIsEof(true), new PacketEncoding(Encoding), 0);
		}

		[Fact]
		public void KioskGetsTheSaversTimesTheFileListAndAFileInChunks()
		{
			SocketClient client = new SocketClient(new SocketClient.Params("127.0.0.1", fixture.Port));
			client.Connect();
			try
			{
				stream = client.GetStream();

				byte[] time = Exchange(Request(RcptScrSvrDataTypeEnum.eGetTime, 0));
				Assert.Equal((int)RcptScrSvrDataTypeEnum.eTime, DataCommonPackParser.GetDataType(time).Value);
				// After the data header the times answer holds a bool and then two 32-bit fields:
				// show, delay and interval. The stored ScrSaverTime of 3 arrives as a delay of
				// 180, sixty times the setting.
				int pos = DataCommonPackParser.Size;
				FieldBool show = new FieldBool();
				show.LoadVal(time, pos);
				Field32 delay = new Field32();
				delay.LoadVal(time, pos + FieldBool.GetByteSize());
				Field32 interval = new Field32();
				interval.LoadVal(time, pos + FieldBool.GetByteSize() + Field32.GetByteSize());
				Assert.Equal(true, show.ObjectValue);
				Assert.Equal(180, delay.ObjectValue);
				Assert.Equal(7, interval.ObjectValue);

				byte[] list = Exchange(Request(RcptScrSvrDataTypeEnum.eGetFileList, 0));
				Assert.Equal((int)RcptScrSvrDataTypeEnum.eFileList, DataCommonPackParser.GetDataType(list).Value);
				Assert.True(DataCommonPackParser.GetIsEof(list).Value);
				PacketFieldProp[] props;
				// The list is a record set placed after the data header, and its fields are found
				// by their DirSyncFieldsEnum index.
				Field[][] files = TableDataParser.ReadRecordSet(list, DataCommonPackParser.Size, Encoding, out props);
				Assert.Equal(2, files.Length);
				Field[] big = Array.Find(files, f => (string)f[(int)DirSyncFieldsEnum.eFileName].ObjectValue == "big.jpg");
				Assert.Equal(40000L, Convert.ToInt64(big[(int)DirSyncFieldsEnum.eFileSize].ObjectValue));

				MemoryStream received = new MemoryStream();
				// Asking for a file answers with its first chunk at once.
				byte[] chunk = Exchange(DataPackParserDirSync.CreateFileReqPacket(PacketOperEnum.eReceiptScrSaver,
					(int)RcptScrSvrDataTypeEnum.eGetFile, "big.jpg", Encoding));
				int chunks = 1;
				while (true)
				{
					Assert.Equal((int)RcptScrSvrDataTypeEnum.eFile, DataCommonPackParser.GetDataType(chunk).Value);
					FieldBin data = new FieldBin(DataPackParserDirSync.GetFieldBinMaxLength(Encoding));
					data.LoadVal(chunk, DataCommonPackParser.Size);
					// Writes no more than the bytes still missing out of 40000, so any bytes past
					// the file's end in the last chunk are dropped.
					received.Write(data.Value, 0, (int)Math.Min(data.DataLength, 40000 - received.Length));
					if (DataCommonPackParser.GetIsEof(chunk).Value)
						break;
					// Each further chunk is asked for by a confirm that carries the current number
					// of the chunk just read.
					chunk = Exchange(Request(RcptScrSvrDataTypeEnum.eConfirm, DataCommonPackParser.GetCurNumber(chunk).Value));
					chunks++;
				}
				// At the field's maximum length for this encoding, 40000 bytes take three chunks.
				Assert.Equal(3, chunks);
				Assert.Equal(fixture.Picture, received.ToArray());

				// A file that is not in the list ends the session (the server logs "File not found").
				Assert.Throws<SocketDeviceException>(() => Exchange(DataPackParserDirSync.CreateFileReqPacket(
					PacketOperEnum.eReceiptScrSaver, (int)RcptScrSvrDataTypeEnum.eGetFile, "none.jpg", Encoding)));
			}
			finally
			{
				client.Close();
			}
		}

		[Fact]
		public void AFileListAskedForDuringAFileDownloadIsSent()
		{
			SocketClient client = new SocketClient(new SocketClient.Params("127.0.0.1", fixture.Port));
			client.Connect();
			try
			{
				stream = client.GetStream();
				Exchange(Request(RcptScrSvrDataTypeEnum.eGetFileList, 0));
				byte[] chunk = Exchange(DataPackParserDirSync.CreateFileReqPacket(PacketOperEnum.eReceiptScrSaver,
					(int)RcptScrSvrDataTypeEnum.eGetFile, "big.jpg", Encoding));
				// After the first chunk the download is still open, because that chunk is not end
				// of file.
				Assert.False(DataCommonPackParser.GetIsEof(chunk).Value);

				// A list request made in the middle of a download is answered with the list, not
				// with the next chunk.
				byte[] list = Exchange(Request(RcptScrSvrDataTypeEnum.eGetFileList, 0));
				Assert.Equal((int)RcptScrSvrDataTypeEnum.eFileList, DataCommonPackParser.GetDataType(list).Value);
				PacketFieldProp[] props;
				Assert.Equal(2, TableDataParser.ReadRecordSet(list, DataCommonPackParser.Size, Encoding, out props).Length);
			}
			finally
			{
				client.Close();
			}
		}
	}
}
