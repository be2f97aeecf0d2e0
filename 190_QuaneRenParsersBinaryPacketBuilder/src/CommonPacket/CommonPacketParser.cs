using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;

namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket
{
	/// <summary>
	/// The common header that every packet starts with. Its layout (little-endian, strings in
	/// UTF-16 ended by a NUL in their reserved room):
	/// <code>
	///   0  PacketLength  Int32   length of the whole packet, this field included
	///   4  PacketCrc16   UInt16  CRC-16/CCITT of all the other bytes of the packet
	///   6  PacketType    byte    PacketTypeEnum
	///   7  PDTID         20 characters
	///      StationID     40 characters
	///      ContextID     Int32
	///      PacketID      Int32
	///      ...           the body of the packet type
	/// </code>
	/// </summary>
	public sealed class CommonPacketParser
	{
		private static readonly int lengthPos = 0;
		private static readonly int crcPos = lengthPos + Field32.GetByteSize();
		private static readonly int typePos = crcPos + FieldU16.GetByteSize();
		private static readonly int pdtIdPos = typePos + FieldU8.GetByteSize();
		private static readonly int stationIdPos = pdtIdPos + PDTID.GetByteSize();
		private static readonly int contextIdPos = stationIdPos + StationID.GetByteSize();
		private static readonly int packetIdPos = contextIdPos + Field32.GetByteSize();
		private static readonly int size = packetIdPos + Field32.GetByteSize();

		private CommonPacketParser() {}

		/// <summary>Bytes of the length field, the first thing to read of a packet.</summary>
		public static int PacketLenSize()
		{
			return Field32.GetByteSize();
		}

		/// <summary>Bytes of the whole common header; a packet's body starts here.</summary>
		public static int Size
		{
			get { return size; }
		}

		/// <summary>
		/// A new packet of the header and bodySize bytes, its length and type written, the IDs
		/// empty. The CRC is written by <see cref="Fill"/> or <see cref="SetCrc16"/>.
		/// </summary>
		public static byte[] CreatePacket(PacketTypeEnum packetType, int bodySize)
		{
			byte[] packet = new byte[size + bodySize];
			new PacketLength(packet.Length).SaveBytes(packet, lengthPos);
			new PacketType(packetType).SaveBytes(packet, typePos);
			new PDTID().SaveBytes(packet, pdtIdPos);
			new StationID().SaveBytes(packet, stationIdPos);
			return packet;
		}

		/// <summary>
		/// Writes the IDs and the type into the header of a built packet and then its CRC.
		/// </summary>
		public static void Fill(byte[] packet, PDTID pdtId, StationID stationId, ContextID contextId, PacketID packetId, PacketType packetType)
		{
			CheckSize(packet);
			new PacketLength(packet.Length).SaveBytes(packet, lengthPos);
			packetType.SaveBytes(packet, typePos);
			// the room of a string is cleared first: a shorter ID leaves no bytes of the last one
			Array.Clear(packet, pdtIdPos, contextIdPos - pdtIdPos);
			pdtId.SaveBytes(packet, pdtIdPos);
			stationId.SaveBytes(packet, stationIdPos);
			contextId.SaveBytes(packet, contextIdPos);
			packetId.SaveBytes(packet, packetIdPos);
			SetCrc16(packet);
		}

		/// <summary>Computes the CRC of the packet and writes it into the header.</summary>
		public static void SetCrc16(byte[] packet)
		{
			CheckSize(packet);
			new PacketCrc16(CalcCrc16(packet)).SaveBytes(packet, crcPos);
		}

		/// <summary>
		/// True when the packet is whole (its length field says its length) and its CRC matches.
		/// </summary>
		public static bool CheckCrc16(byte[] packet)
		{
			if(packet == null || packet.Length < size)
			{
				return false;
			}
			if(GetPacketLength(packet).Value != packet.Length)
			{
				return false;
			}
			return GetPacketCrc16(packet).Value == CalcCrc16(packet);
		}

		/// <summary>CRC-16 of every byte of the packet but the two of the CRC field.</summary>
		public static UInt16 CalcCrc16(byte[] packet)
		{
			UInt16 crc = Crc16.Start();
			crc = Crc16.Update(crc, packet, 0, crcPos);
			crc = Crc16.Update(crc, packet, typePos, packet.Length - typePos);
			return crc;
		}

		/// <summary>The length field; the array may hold only the first PacketLenSize() bytes.</summary>
		public static PacketLength GetPacketLength(byte[] packet)
		{
			PacketLength val = new PacketLength();
			val.LoadVal(packet, lengthPos);
			return val;
		}

		public static PacketCrc16 GetPacketCrc16(byte[] packet)
		{
			CheckSize(packet);
			PacketCrc16 val = new PacketCrc16();
			val.LoadVal(packet, crcPos);
			return val;
		}

		public static PacketType GetPacketType(byte[] packet)
		{
			CheckSize(packet);
			PacketType val = new PacketType();
			val.LoadVal(packet, typePos);
			return val;
		}

		public static PDTID GetPacketPDTID(byte[] packet)
		{
			CheckSize(packet);
			PDTID val = new PDTID();
			val.LoadVal(packet, pdtIdPos);
			return val;
		}

		public static StationID GetPacketStationID(byte[] packet)
		{
			CheckSize(packet);
			StationID val = new StationID();
			val.LoadVal(packet, stationIdPos);
			return val;
		}

		public static ContextID GetPacketContextID(byte[] packet)
		{
			CheckSize(packet);
			ContextID val = new ContextID();
			val.LoadVal(packet, contextIdPos);
			return val;
		}

		public static PacketID GetPacketID(byte[] packet)
		{
			CheckSize(packet);
			PacketID val = new PacketID();
			val.LoadVal(packet, packetIdPos);
			return val;
		}

		private static void CheckSize(byte[] packet)
		{
			if(packet.Length < size)
			{
				throw new ParserException(CultureStrings.PacketTooShort);
			}
		}
	}
}
