using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;

namespace QuaneRen.Parsers.Binary.PacketBuilder.DataPacket
{
	/// <summary>
	/// Packets of the kiosk receipt: a code request carries the code (CodeMaxLength characters
	/// in the packet's encoding) after the data headers; the item list is a record set of
	/// TableDataParser; the screen saver's times are a bool, two Int32 numbers of seconds and a
	/// bool. No packet is longer than MaxPacketSize unless one record alone is.
	/// </summary>
	public sealed class DataPackParserReceipt
	{
		public const int MaxPacketSize = 16 * 1024;
		public const int CodeMaxLength = 50;

		private static readonly DataPackParserReceipt instance = new DataPackParserReceipt();

		private DataPackParserReceipt() {}

		public static DataPackParserReceipt GetUniqueInstance()
		{
			return instance;
		}

		public int GetEncoding(byte[] packet)
		{
			return DataCommonPackParser.GetEncoding(packet).Value;
		}

		/// <summary>The code of an add or cancel request.</summary>
		public string GetCode(byte[] packet)
		{
			FieldString code = new FieldString(CodeMaxLength);
			code.LoadVal(packet, DataCommonPackParser.Size, GetEncoding(packet));
			return code.Value;
		}

		/// <summary>A request with a code (for the terminal's side).</summary>
		public byte[] CreateCodePacket(ReceiptDataTypeEnum dataType, string code, int encoding)
		{
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)PacketOperEnum.eReceipt), new DataType((int)dataType),
				new PacketCurNumber(0), new PacketIsEof(true), new PacketEncoding(encoding),
				FieldString.GetByteSize(CodeMaxLength, encoding));
			new FieldString(CodeMaxLength, code).SaveBytes(packet, DataCommonPackParser.Size, encoding);
			return packet;
		}

		/// <summary>Items that fit into one packet.</summary>
		public int GetMaxRecNumber(PacketFieldProp[] fieldPropList, int encoding)
		{
			return TableDataParser.GetMaxRecNumber(MaxPacketSize, DataCommonPackParser.Size, fieldPropList, encoding);
		}

		/// <summary>A packet of the receipt's items.</summary>
		public byte[] CreateItemsListPacket(Field[][] fieldList, PacketFieldProp[] fieldPropList, int curPackNumber, bool isLast, int encoding)
		{
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)PacketOperEnum.eReceipt), new DataType((int)ReceiptDataTypeEnum.eReceiptItems),
				new PacketCurNumber(curPackNumber), new PacketIsEof(isLast), new PacketEncoding(encoding),
				TableDataParser.GetRecordSetSize(fieldPropList, fieldList.Length, encoding));
			TableDataParser.WriteRecordSet(packet, DataCommonPackParser.Size, fieldPropList, fieldList, encoding);
			return packet;
		}

		/// <summary>The screen saver's settings: shown or not, after how long, how long each
		/// picture stays, whether the scanner is turned off.</summary>
		public byte[] CreateTimePacket(bool showScrSaver, TimeSpan scrSaverTime, TimeSpan scrSaverInterval, bool turnOffScaner, int encoding)
		{
			int size = 2 * FieldBool.GetByteSize() + 2 * Field32.GetByteSize();
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)PacketOperEnum.eReceiptScrSaver), new DataType((int)RcptScrSvrDataTypeEnum.eTime),
				new PacketCurNumber(0), new PacketIsEof(true), new PacketEncoding(encoding), size);
			int pos = DataCommonPackParser.Size;
			new FieldBool(showScrSaver).SaveBytes(packet, pos);
			pos += FieldBool.GetByteSize();
			new Field32((int)scrSaverTime.TotalSeconds).SaveBytes(packet, pos);
			pos += Field32.GetByteSize();
			new Field32((int)scrSaverInterval.TotalSeconds).SaveBytes(packet, pos);
			pos += Field32.GetByteSize();
			new FieldBool(turnOffScaner).SaveBytes(packet, pos);
			return packet;
		}
	}
}
