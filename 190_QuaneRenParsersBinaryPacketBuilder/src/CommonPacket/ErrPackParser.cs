/*
 * Builds and reads error packets. CreatePacket gets a buffer from CommonPacketParser sized for the
 * header plus the ErrMessage, writes the message right after the header, then fills in the header
 * fields. GetErrMessage checks the length and reads the message back from the same offset.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;

namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket
{
	/// <summary>
	/// Error packet (PacketTypeEnum.ERROR): the common header, then the ErrMessage (UTF-16).
	/// </summary>
	public sealed class ErrPackParser
	{
		private static readonly int errMessagePos = CommonPacketParser.Size;

		private ErrPackParser() {}

		public static byte[] CreatePacket(PDTID pdtId, StationID stationId, ContextID contextId, PacketID packetId, ErrMessage errMessage)
		{
			byte[] packet = CommonPacketParser.CreatePacket(PacketTypeEnum.ERROR, ErrMessage.GetByteSize());
			errMessage.SaveBytes(packet, errMessagePos);
			CommonPacketParser.Fill(packet, pdtId, stationId, contextId, packetId, new PacketType(PacketTypeEnum.ERROR));
			return packet;
		}

		public static ErrMessage GetErrMessage(byte[] packet)
		{
			// The packet must hold the whole fixed-size field after the header, or ParserException
			// is thrown.
			if(packet.Length < errMessagePos + ErrMessage.GetByteSize())
			{
				throw new ParserException(CultureStrings.PacketTooShort);
			}
			ErrMessage val = new ErrMessage();
			val.LoadVal(packet, errMessagePos);
			return val;
		}
	}
}
