/*
 * Builds and reads service packets whose only payload is one ServiceCode byte, placed directly
 * after the common header. CreatePacket sizes the buffer for the header plus that byte, writes the
 * code, then fills in the header. GetServiceCode reads the byte back from the same offset.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;

namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket
{
	/// <summary>
	/// Service packet (PacketTypeEnum.SERVICE): the common header, then the ServiceCode byte.
	/// </summary>
	public sealed class SrvPackParser
	{
		private static readonly int serviceCodePos = CommonPacketParser.Size;

		private SrvPackParser() {}

		public static byte[] CreatePacket(PDTID pdtId, StationID stationId, ContextID contextId, PacketID packetId, ServiceCode serviceCode)
		{
			byte[] packet = CommonPacketParser.CreatePacket(PacketTypeEnum.SERVICE, FieldU8.GetByteSize());
			serviceCode.SaveBytes(packet, serviceCodePos);
			CommonPacketParser.Fill(packet, pdtId, stationId, contextId, packetId, new PacketType(PacketTypeEnum.SERVICE));
			return packet;
		}

		public static ServiceCode GetServiceCode(byte[] packet)
		{
			// A packet shorter than the header plus one byte is rejected with ParserException
			// before anything is read.
			if(packet.Length < serviceCodePos + FieldU8.GetByteSize())
			{
				throw new ParserException(CultureStrings.PacketTooShort);
			}
			ServiceCode val = new ServiceCode();
			val.LoadVal(packet, serviceCodePos);
			return val;
		}
	}
}
