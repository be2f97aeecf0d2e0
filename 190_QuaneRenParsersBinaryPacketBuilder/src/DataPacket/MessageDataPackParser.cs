using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;

namespace QuaneRen.Parsers.Binary.PacketBuilder.DataPacket
{
	/// <summary>
	/// A data packet that carries a message for the terminal's user (an error of the
	/// operation): the data headers, then PacketErrMessage (100 characters, in the packet's
	/// encoding). It is the last packet of its answer.
	/// </summary>
	public sealed class MessageDataPackParser
	{
		private static readonly int messageMaxLength = new PacketErrMessage().MaxLength;

		private MessageDataPackParser() {}

		/// <summary>
		/// The message packet; a message longer than the field is cut to its length.
		/// </summary>
		/// <param name="message">Text</param>
		/// <param name="operationType">Operation that answers</param>
		/// <param name="dataType">Data type of the answer</param>
		/// <param name="encoding">Code page of the text</param>
		public static byte[] CreatePacket(string message, int operationType, int dataType, int encoding)
		{
			if(message == null)
			{
				message = String.Empty;
			}
			if(message.Length > messageMaxLength)
			{
				message = message.Substring(0, messageMaxLength);
			}

			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType(operationType),
				new DataType(dataType),
				new PacketCurNumber(0),
				new PacketIsEof(true),
				new PacketEncoding(encoding),
				FieldString.GetByteSize(messageMaxLength, encoding));
			new PacketErrMessage(message).SaveBytes(packet, DataCommonPackParser.Size, encoding);
			return packet;
		}

		/// <summary>The message of a message packet.</summary>
		public static string GetMessage(byte[] packet)
		{
			int encoding = DataCommonPackParser.GetEncoding(packet).Value;
			PacketErrMessage message = new PacketErrMessage();
			message.LoadVal(packet, DataCommonPackParser.Size, encoding);
			return message.Value;
		}
	}
}
