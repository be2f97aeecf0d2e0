using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;

namespace QuaneRen.Parsers.Binary.PacketBuilder.DataPacket
{
	/// <summary>
	/// Packets of a folder's synchronisation: a file request carries the file's name
	/// (FileNameMaxLength characters in the packet's encoding); a file list is a record set of
	/// TableDataParser; a file comes in parts, each a FieldBin. No packet is longer than
	/// MaxPacketSize unless one record alone is.
	/// </summary>
	public sealed class DataPackParserDirSync
	{
		public const int MaxPacketSize = 16 * 1024;
		public const int FileNameMaxLength = 128;

		private DataPackParserDirSync() {}

		/// <summary>A file list request: only its encoding matters.</summary>
		public static void ParseFileListReqPacket(byte[] packet, out int encoding)
		{
			encoding = DataCommonPackParser.GetEncoding(packet).Value;
		}

		/// <summary>A file request: the file's name.</summary>
		public static void ParseFileReqPacket(byte[] packet, out string fileName)
		{
			FieldString name = new FieldString(FileNameMaxLength);
			name.LoadVal(packet, DataCommonPackParser.Size, DataCommonPackParser.GetEncoding(packet).Value);
			fileName = name.Value;
		}

		/// <summary>A file request (for the terminal's side).</summary>
		public static byte[] CreateFileReqPacket(PacketOperEnum operationType, int dataType, string fileName, int encoding)
		{
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)operationType), new DataType(dataType),
				new PacketCurNumber(0), new PacketIsEof(true), new PacketEncoding(encoding),
				FieldString.GetByteSize(FileNameMaxLength, encoding));
			new FieldString(FileNameMaxLength, fileName).SaveBytes(packet, DataCommonPackParser.Size, encoding);
			return packet;
		}

		/// <summary>Bytes of a file that one packet carries.</summary>
		public static int GetFieldBinMaxLength(int encoding)
		{
			return FieldBin.GetLength(MaxPacketSize - DataCommonPackParser.Size);
		}

		/// <summary>Files of a list that fit into one packet.</summary>
		public static int GetMaxRecNumber(PacketFieldProp[] fieldPropList, int encoding)
		{
			return TableDataParser.GetMaxRecNumber(MaxPacketSize, DataCommonPackParser.Size, fieldPropList, encoding);
		}

		public static byte[] CreateFileListPacket(PacketOperEnum operationType, int dataType, Field[][] fieldList, PacketFieldProp[] fieldPropList, int curPackNumber, bool isLast, int encoding)
		{
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)operationType), new DataType(dataType),
				new PacketCurNumber(curPackNumber), new PacketIsEof(isLast), new PacketEncoding(encoding),
				TableDataParser.GetRecordSetSize(fieldPropList, fieldList.Length, encoding));
			TableDataParser.WriteRecordSet(packet, DataCommonPackParser.Size, fieldPropList, fieldList, encoding);
			return packet;
		}

		public static byte[] CreateFilePacket(PacketOperEnum operationType, int dataType, FieldBin fieldBin, int curPackNumber, bool isLast, int encoding)
		{
			byte[] packet = DataCommonPackParser.CreatePacket(
				new OperationType((int)operationType), new DataType(dataType),
				new PacketCurNumber(curPackNumber), new PacketIsEof(isLast), new PacketEncoding(encoding),
				FieldBin.GetByteSize(fieldBin.DataLength));
			fieldBin.SaveBytes(packet, DataCommonPackParser.Size);
			return packet;
		}
	}
}
