/*
 * Builds a data packet that carries only the data headers, through DataCommonPackParser, with the
 * default string encoding and 0 as the last argument. The caller supplies the operation, data
 * type, sequence number and end-of-data flag.
 */
using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;

namespace QuaneRen.Parsers.Binary.PacketBuilder.DataPacket
{
	/// <summary>
	/// A data packet with the data headers only: an acknowledgement.
	/// </summary>
	public sealed class NoDataPackParser
	{
		private NoDataPackParser() {}

		public static byte[] CreatePacket(PacketOperEnum operationType, int dataType, int curNumber, bool isEof)
		{
			return DataCommonPackParser.CreatePacket(
				new OperationType((int)operationType),
				new DataType(dataType),
				new PacketCurNumber(curNumber),
				new PacketIsEof(isEof),
				new PacketEncoding(FieldString.DefaultEncoding),
				0);
		}
	}
}
