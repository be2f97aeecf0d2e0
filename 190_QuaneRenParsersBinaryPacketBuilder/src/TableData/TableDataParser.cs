using System;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;

namespace QuaneRen.Parsers.Binary.PacketBuilder.TableData
{
	/// <summary>
	/// Reads and writes the data of a data packet from a given offset (normally
	/// DataCommonPackParser.Size). A record set is laid out as
	/// <code>
	///   PacketFieldNumber  Int32        number of fields
	///   per field:         PacketFieldName (128 characters), PacketFieldType (byte), PacketFieldSize (Int32)
	///   PacketRecNumber    Int32        number of records
	///   records            each field in its fixed room, strings in the packet's encoding
	/// </code>
	/// </summary>
	public class TableDataParser
	{
		private static readonly int fieldNameMaxLength = new PacketFieldName().MaxLength;

		private readonly int offset;

		public TableDataParser(int offset)
		{
			this.offset = offset;
		}

		/// <summary>Where the data starts.</summary>
		public int Offset
		{
			get { return this.offset; }
		}

		/// <summary>Code page of the strings of the packet, from its data header.</summary>
		public int GetEncodingType(byte[] packet)
		{
			return DataCommonPackParser.GetEncoding(packet).Value;
		}

		/// <summary>Bytes of a record set's field list and counters, without the records.</summary>
		public static int GetRecordSetHeaderSize(PacketFieldProp[] fieldProps, int encoding)
		{
			int propSize = FieldString.GetByteSize(fieldNameMaxLength, encoding) + FieldU8.GetByteSize() + Field32.GetByteSize();
			return Field32.GetByteSize() + fieldProps.Length * propSize + Field32.GetByteSize();
		}

		/// <summary>Bytes of one record of the fields.</summary>
		public static int GetRecordSize(PacketFieldProp[] fieldProps, int encoding)
		{
			int size = 0;
			foreach(PacketFieldProp prop in fieldProps)
			{
				size += TypeManager.GetByteSize(prop.FieldType.Value, prop.FieldSize.Value, encoding);
			}
			return size;
		}

		/// <summary>
		/// How many records fit into a packet of packetMaxSize bytes whose record set starts at
		/// headerSize; at least one.
		/// </summary>
		public static int GetMaxRecNumber(int packetMaxSize, int headerSize, PacketFieldProp[] fieldProps, int encoding)
		{
			int recordSize = GetRecordSize(fieldProps, encoding);
			int free = packetMaxSize - headerSize - GetRecordSetHeaderSize(fieldProps, encoding);
			if(recordSize <= 0)
			{
				return Int32.MaxValue;
			}
			return Math.Max(1, free / recordSize);
		}

		/// <summary>Bytes of a record set of recordCount records.</summary>
		public static int GetRecordSetSize(PacketFieldProp[] fieldProps, int recordCount, int encoding)
		{
			return GetRecordSetHeaderSize(fieldProps, encoding) + recordCount * GetRecordSize(fieldProps, encoding);
		}

		/// <summary>Writes a record set at pos; returns the position after it.</summary>
		public static int WriteRecordSet(byte[] packet, int pos, PacketFieldProp[] fieldProps, Field[][] records, int encoding)
		{
			new PacketFieldNumber(fieldProps.Length).SaveBytes(packet, pos);
			pos += Field32.GetByteSize();
			foreach(PacketFieldProp prop in fieldProps)
			{
				prop.FieldName.SaveBytes(packet, pos, encoding);
				pos += FieldString.GetByteSize(prop.FieldName.MaxLength, encoding);
				prop.FieldType.SaveBytes(packet, pos);
				pos += FieldU8.GetByteSize();
				prop.FieldSize.SaveBytes(packet, pos);
				pos += Field32.GetByteSize();
			}

			new PacketRecNumber(records.Length).SaveBytes(packet, pos);
			pos += Field32.GetByteSize();
			foreach(Field[] record in records)
			{
				if(record.Length != fieldProps.Length)
				{
					throw new ParserException(string.Format(CultureStrings.FieldPropsMismatch, record.Length, fieldProps.Length));
				}
				for(int i = 0; i < record.Length; i++)
				{
					record[i].SaveBytes(packet, pos, encoding);
					pos += TypeManager.GetByteSize(fieldProps[i].FieldType.Value, fieldProps[i].FieldSize.Value, encoding);
				}
			}
			return pos;
		}

		/// <summary>Reads the record set at pos.</summary>
		public static Field[][] ReadRecordSet(byte[] packet, int pos, int encoding, out PacketFieldProp[] fieldProps)
		{
			PacketFieldNumber fieldNumber = new PacketFieldNumber();
			fieldNumber.LoadVal(packet, pos);
			pos += Field32.GetByteSize();
			if(fieldNumber.Value < 0 || fieldNumber.Value > packet.Length)
			{
				throw new ParserException(string.Format(CultureStrings.InvalidFieldCount, fieldNumber.Value));
			}

			fieldProps = new PacketFieldProp[fieldNumber.Value];
			for(int i = 0; i < fieldProps.Length; i++)
			{
				PacketFieldProp prop = new PacketFieldProp();
				prop.FieldName.LoadVal(packet, pos, encoding);
				pos += FieldString.GetByteSize(prop.FieldName.MaxLength, encoding);
				prop.FieldType.LoadVal(packet, pos);
				pos += FieldU8.GetByteSize();
				prop.FieldSize.LoadVal(packet, pos);
				pos += Field32.GetByteSize();
				fieldProps[i] = prop;
			}

			PacketRecNumber recNumber = new PacketRecNumber();
			recNumber.LoadVal(packet, pos);
			pos += Field32.GetByteSize();
			int recordSize = GetRecordSize(fieldProps, encoding);
			if(recNumber.Value < 0 || (long)recNumber.Value * recordSize > packet.Length - pos)
			{
				throw new ParserException(string.Format(CultureStrings.InvalidRecordCount, recNumber.Value));
			}

			Field[][] records = new Field[recNumber.Value][];
			for(int r = 0; r < records.Length; r++)
			{
				Field[] record = new Field[fieldProps.Length];
				for(int i = 0; i < record.Length; i++)
				{
					FieldTypeEnum fieldType = fieldProps[i].FieldType.Value;
					int fieldSize = fieldProps[i].FieldSize.Value;
					record[i] = TypeManager.CreateField(fieldType, fieldSize);
					record[i].LoadVal(packet, pos, encoding);
					pos += TypeManager.GetByteSize(fieldType, fieldSize, encoding);
				}
				records[r] = record;
			}
			return records;
		}
	}
}
