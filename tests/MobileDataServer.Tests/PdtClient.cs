/*
 * Plays a terminal against a listening server: one SocketClient is connected in the constructor
 * and whole packets are exchanged over its stream. Packets come from the static QueryPacket or
 * from the PdtId, StationId, ContextId and NextPacketId fields, which tests change between
 * exchanges; NextPacketId is never advanced here. Receive reads the fixed-size length prefix
 * first, then the rest of the packet that the prefix announces.
 */
using System;
using System.Data;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;

namespace MobileDataServer.Tests
{
	/// <summary>
	/// The terminal's side of a session, made of the protocol's own parsers over 075's SocketClient.
	/// </summary>
	internal sealed class PdtClient : IDisposable
	{
		public const int Encoding = 1200;
		private const int timeout = 10 * 1000 * 1000;

		private readonly SocketClient client;
		private readonly DeviceStream stream;
		public string PdtId = "PDT1";
		public string StationId = "ST1";
		public int ContextId = 5;
		public int NextPacketId;

		public PdtClient(int port)
		{
			client = new SocketClient(new SocketClient.Params("127.0.0.1", port));
			client.Connect();
			stream = client.GetStream();
		}

		/// <summary>A request of an operation with a one-row query table.</summary>
		public static byte[] QueryPacket(int operation, int dataType, string pdtId, string stationId, int contextId, int packetId)
		{
			DataTable query = new DataTable("QUERY");
			query.Columns.Add("NAME", typeof(string));
			query.Columns.Add("QTY", typeof(int));
			query.Columns.Add("PRICE", typeof(decimal));
			query.Rows.Add("Молоко", 3, 12.5m);
			query.Rows.Add("Bread", DBNull.Value, 1m);
			// The table packet is built first, and CommonPacketParser.Fill then writes the header
			// fields into it; the result passes CheckCrc16 in PacketTests.
			byte[] packet = new TableParser(Encoding).CreatePacket(new OperationType(operation), new DataType(dataType),
				new PacketCurNumber(0), new PacketIsEof(true), query);
			CommonPacketParser.Fill(packet, new PDTID(pdtId), new StationID(stationId), new ContextID(contextId),
				new PacketID(packetId), new PacketType(PacketTypeEnum.BUSNESS_LOGIC_REQ));
			return packet;
		}

		public byte[] Query(int operation)
		{
			// Data type is always 1 here; only the operation varies.
			return QueryPacket(operation, 1, PdtId, StationId, ContextId, NextPacketId);
		}

		public byte[] EndOfSession()
		{
			return SrvPackParser.CreatePacket(new PDTID(PdtId), new StationID(StationId), new ContextID(ContextId),
				new PacketID(NextPacketId), new ServiceCode(ServiceCodeEnum.END_OF_SESSION));
		}

		public void Send(byte[] packet)
		{
			stream.Write(packet, 0, packet.Length, timeout);
		}

		public byte[] Receive()
		{
			byte[] length = new byte[CommonPacketParser.PacketLenSize()];
			stream.Read(length, 0, length.Length, timeout);
			// If the prefix announces 120 bytes, a 120-byte buffer gets the prefix copied to its
			// start and the remaining bytes read after it, so the returned array is the complete
			// packet including its length field.
			byte[] packet = new byte[CommonPacketParser.GetPacketLength(length).Value];
			length.CopyTo(packet, 0);
			stream.Read(packet, length.Length, packet.Length - length.Length, timeout);
			return packet;
		}

		public byte[] Exchange(byte[] packet)
		{
			Send(packet);
			return Receive();
		}

		public void Dispose()
		{
			client.Close();
		}
	}
}
