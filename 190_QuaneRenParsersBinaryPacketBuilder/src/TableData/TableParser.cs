using System;
using System.Data;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;

namespace QuaneRen.Parsers.Binary.PacketBuilder.TableData
{
	/// <summary>
	/// A DataTable in a data packet: after the data header the table name (PacketTableName, in
	/// the packet's encoding), then the rows as a record set of TableDataParser. Columns map to
	/// fields by TypeManager; a string or binary column takes its MaxLength, or, where the column
	/// has none, the longest value of the packet's rows.
	/// </summary>
	public class TableParser
	{
		/// <summary>
		/// Length counted for a string or binary column without MaxLength when the rows that fit
		/// into a packet are reckoned before the rows are known.
		/// </summary>
		private const int defaultFieldLength = 255;

		private static readonly int tableNameMaxLength = new PacketTableName().MaxLength;

		private readonly int encoding;

		/// <param name="encoding">Code page of the strings of the packets</param>
		public TableParser(int encoding)
		{
			this.encoding = encoding;
		}

		public int Encoding
		{
			get { return this.encoding; }
		}

		/// <summary>
		/// How many rows of the table's columns fit into a packet of packetMaxSize bytes; at
		/// least one.
		/// </summary>
		public int GetNumRecords(int packetMaxSize, DataTable table)
		{
			PacketFieldProp[] fieldProps = GetFieldProps(table, false);
			return TableDataParser.GetMaxRecNumber(packetMaxSize, GetHeaderSize(), fieldProps, this.encoding);
		}

		/// <summary>A data packet with the rows of the table (type BUSNESS_LOGIC_RSP, empty IDs).</summary>
		public byte[] CreatePacket(OperationType operationType, DataType dataType, PacketCurNumber curNumber, PacketIsEof isEof, DataTable table)
		{
			PacketFieldProp[] fieldProps = GetFieldProps(table, true);
			Field[][] records = new Field[table.Rows.Count][];
			for(int r = 0; r < records.Length; r++)
			{
				DataRow row = table.Rows[r];
				Field[] record = new Field[fieldProps.Length];
				for(int i = 0; i < record.Length; i++)
				{
					record[i] = TypeManager.CreateField(fieldProps[i].FieldType.Value, fieldProps[i].FieldSize.Value);
					record[i].ObjectValue = row[i];
				}
				records[r] = record;
			}

			int dataSize = GetHeaderSize() - DataCommonPackParser.Size
				+ TableDataParser.GetRecordSetSize(fieldProps, records.Length, this.encoding);
			byte[] packet = DataCommonPackParser.CreatePacket(operationType, dataType, curNumber, isEof, new PacketEncoding(this.encoding), dataSize);

			int pos = DataCommonPackParser.Size;
			new PacketTableName(table.TableName).SaveBytes(packet, pos, this.encoding);
			pos += FieldString.GetByteSize(tableNameMaxLength, this.encoding);
			TableDataParser.WriteRecordSet(packet, pos, fieldProps, records, this.encoding);
			return packet;
		}

		/// <summary>The table that a table packet holds.</summary>
		public static DataTable GetTable(byte[] packet)
		{
			TableDataParser dataParser = new TableDataParser(DataCommonPackParser.Size);
			int encoding = dataParser.GetEncodingType(packet);
			int pos = dataParser.Offset;

			PacketTableName tableName = new PacketTableName();
			tableName.LoadVal(packet, pos, encoding);
			pos += FieldString.GetByteSize(tableNameMaxLength, encoding);

			PacketFieldProp[] fieldProps;
			Field[][] records = TableDataParser.ReadRecordSet(packet, pos, encoding, out fieldProps);

			DataTable table = new DataTable(tableName.Value);
			foreach(PacketFieldProp prop in fieldProps)
			{
				DataColumn column = new DataColumn(prop.FieldName.Value, prop.FieldType.GetValueType());
				if(prop.FieldType.Value == FieldTypeEnum.eString && prop.FieldSize.Value > 0)
				{
					column.MaxLength = prop.FieldSize.Value;
				}
				table.Columns.Add(column);
			}
			foreach(Field[] record in records)
			{
				object[] values = new object[record.Length];
				for(int i = 0; i < record.Length; i++)
				{
					object val = record[i].ObjectValue;
					values[i] = (val == null) ? DBNull.Value : val;
				}
				table.Rows.Add(values);
			}
			return table;
		}

		/// <summary>Bytes before the record set: the headers and the table name.</summary>
		private int GetHeaderSize()
		{
			return DataCommonPackParser.Size + FieldString.GetByteSize(tableNameMaxLength, this.encoding);
		}

		private static PacketFieldProp[] GetFieldProps(DataTable table, bool measureRows)
		{
			PacketFieldProp[] fieldProps = new PacketFieldProp[table.Columns.Count];
			for(int i = 0; i < fieldProps.Length; i++)
			{
				DataColumn column = table.Columns[i];
				FieldTypeEnum fieldType = TypeManager.ToFieldTypeEnum(column.DataType, column.AllowDBNull);
				int size = 0;
				if(fieldType == FieldTypeEnum.eString || fieldType == FieldTypeEnum.eBin)
				{
					size = (column.MaxLength > 0) ? column.MaxLength : GetLongestValue(table, i, measureRows);
				}
				fieldProps[i] = new PacketFieldProp(column.ColumnName, fieldType, size);
			}
			return fieldProps;
		}

		private static int GetLongestValue(DataTable table, int column, bool measureRows)
		{
			if(!measureRows)
			{
				return defaultFieldLength;
			}

			int longest = 1;
			foreach(DataRow row in table.Rows)
			{
				object val = row[column];
				int length = 0;
				if(val is string)
				{
					length = ((string)val).Length;
				}
				else if(val is byte[])
				{
					length = ((byte[])val).Length;
				}
				longest = Math.Max(longest, length);
			}
			return longest;
		}
	}
}
