using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;

namespace QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket
{
	/// <summary>
	/// The data header that follows the common header in every data packet:
	/// <code>
	///   OperationType    Int32   PacketOperEnum
	///   DataType         Int32   what the data is (each operation numbers its own)
	///   PacketCurNumber  Int32   number of the packet in a multi-packet answer
	///   PacketIsEof      bool    last packet of the answer
	///   PacketEncoding   Int32   code page of the strings of the data
	///   ...              the data, from <see cref="Size"/> on
	/// </code>
	/// </summary>
	public sealed class DataCommonPackParser
	{
		private static readonly int operationPos = CommonPacketParser.Size;
		private static readonly int dataTypePos = operationPos + Field32.GetByteSize();
		private static readonly int curNumberPos = dataTypePos + Field32.GetByteSize();
		private static readonly int isEofPos = curNumberPos + Field32.GetByteSize();
		private static readonly int encodingPos = isEofPos + FieldBool.GetByteSize();
		private static readonly int size = encodingPos + Field32.GetByteSize();

		private DataCommonPackParser() {}

		/// <summary>Bytes of the common and the data header; the data starts here.</summary>
		public static int Size
		{
			get { return size; }
		}

		/// <summary>
		/// A new data packet (type BUSNESS_LOGIC_RSP, empty IDs) with dataSize bytes of room for
		/// the data after the headers.
		/// </summary>
		public static byte[] CreatePacket(OperationType operationType, DataType dataType, PacketCurNumber curNumber, PacketIsEof isEof, PacketEncoding encoding, int dataSize)
		{
			byte[] packet = CommonPacketParser.CreatePacket(PacketTypeEnum.BUSNESS_LOGIC_RSP, size - CommonPacketParser.Size + dataSize);
			operationType.SaveBytes(packet, operationPos);
			dataType.SaveBytes(packet, dataTypePos);
			curNumber.SaveBytes(packet, curNumberPos);
			isEof.SaveBytes(packet, isEofPos);
			encoding.SaveBytes(packet, encodingPos);
			return packet;
		}

		public static OperationType GetOperationType(byte[] packet)
		{
			CheckSize(packet);
			OperationType val = new OperationType();
			val.LoadVal(packet, operationPos);
			return val;
		}

		public static DataType GetDataType(byte[] packet)
		{
			CheckSize(packet);
			DataType val = new DataType();
			val.LoadVal(packet, dataTypePos);
			return val;
		}

		public static PacketCurNumber GetCurNumber(byte[] packet)
		{
			CheckSize(packet);
			PacketCurNumber val = new PacketCurNumber();
			val.LoadVal(packet, curNumberPos);
			return val;
		}

		public static PacketIsEof GetIsEof(byte[] packet)
		{
			CheckSize(packet);
			PacketIsEof val = new PacketIsEof();
			val.LoadVal(packet, isEofPos);
			return val;
		}

		public static PacketEncoding GetEncoding(byte[] packet)
		{
			CheckSize(packet);
			PacketEncoding val = new PacketEncoding();
			val.LoadVal(packet, encodingPos);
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
