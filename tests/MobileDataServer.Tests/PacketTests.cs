/*
 * Checks the binary packet layer without sockets. A query packet built by PdtClient.QueryPacket is
 * read back header field by header field and as a DataTable, then damaged copies must fail the CRC
 * check. A second test asks TableParser how many rows fit under a size limit and proves the answer
 * by building packets with that many rows and with one more. The last test builds service, error
 * and message packets and reads their code or text back.
 */
using System;
using System.Data;
using QuaneRen.Parsers.Binary.FieldTypes.BaseTypes;
using QuaneRen.Parsers.Binary.FieldTypes.CommonTypes;
using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.CommonPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.DataPacket;
using QuaneRen.Parsers.Binary.PacketBuilder.TableData;
using Xunit;

namespace MobileDataServer.Tests
{
	public class PacketTests
	{
		[Fact]
		public void PdtPacketIsParsedBackAndABrokenCrcIsRefused()
		{
			// Each argument, data type 7, the two IDs, context 42 and packet ID 3, comes back
			// through its own getter below.
			byte[] packet = PdtClient.QueryPacket((int)PacketOperEnum.DocumentsRead, 7, "PDT-07", "Склад 1", 42, 3);

			Assert.True(CommonPacketParser.CheckCrc16(packet));
			// The length field read from the header must equal the size of the whole array, header
			// included.
			Assert.Equal(packet.Length, CommonPacketParser.GetPacketLength(packet).Value);
			Assert.Equal(PacketTypeEnum.BUSNESS_LOGIC_REQ, CommonPacketParser.GetPacketType(packet).Value);
			Assert.Equal("PDT-07", ((FieldString)CommonPacketParser.GetPacketPDTID(packet)).Value);
			Assert.Equal("Склад 1", ((FieldString)CommonPacketParser.GetPacketStationID(packet)).Value);
			Assert.Equal(42, ((Field32)CommonPacketParser.GetPacketContextID(packet)).Value);
			Assert.Equal(3, ((Field32)CommonPacketParser.GetPacketID(packet)).Value);
			Assert.Equal(PacketOperEnum.DocumentsRead, (PacketOperEnum)DataCommonPackParser.GetOperationType(packet).Value);
			Assert.Equal(7, ((Field32)DataCommonPackParser.GetDataType(packet)).Value);
			Assert.True(((FieldBool)DataCommonPackParser.GetIsEof(packet)).Value);
			// TableDataParser, given DataCommonPackParser.Size, must read back the encoding
			// PdtClient built the packet with.
			Assert.Equal(PdtClient.Encoding, new TableDataParser(DataCommonPackParser.Size).GetEncodingType(packet));

			DataTable table = TableParser.GetTable(packet);
			Assert.Equal("QUERY", table.TableName);
			Assert.Equal(new[] { "NAME", "QTY", "PRICE" }, new[] { table.Columns[0].ColumnName, table.Columns[1].ColumnName, table.Columns[2].ColumnName });
			// Column types survive the trip: PRICE comes back as decimal 12.5 and QTY as an
			// integer equal to 3.
			Assert.Equal(typeof(decimal), table.Columns[2].DataType);
			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("Молоко", table.Rows[0]["NAME"]);
			Assert.Equal(3, table.Rows[0]["QTY"]);
			Assert.Equal(12.5m, table.Rows[0]["PRICE"]);
			// The second row's null QTY comes back as DBNull, not as zero.
			Assert.Equal(DBNull.Value, table.Rows[1]["QTY"]);

			// a byte changed on the way, a lost byte, a length that lies
			byte[] broken = (byte[])packet.Clone();
			// XOR with 0x40 flips a single bit three bytes from the end, and the CRC check must
			// notice.
			broken[broken.Length - 3] ^= 0x40;
			Assert.False(CommonPacketParser.CheckCrc16(broken));
			// Dropping the last byte leaves the header's length larger than the array.
			byte[] shortened = new byte[packet.Length - 1];
			Array.Copy(packet, shortened, shortened.Length);
			Assert.False(CommonPacketParser.CheckCrc16(shortened));
			// Ten zero bytes must be refused with false rather than an exception.
			Assert.False(CommonPacketParser.CheckCrc16(new byte[10]));
		}

		[Fact]
		public void TableRowsAreFittedToThePacketSize()
		{
			DataTable table = new DataTable("ART");
			table.Columns.Add("CODE", typeof(long));
			DataColumn name = table.Columns.Add("NAME", typeof(string));
			name.MaxLength = 40;
			TableParser parser = new TableParser(1251);
			const int packetMaxSize = 2000;

			// The clone has no rows, so the answer comes from the schema alone: CODE and NAME with
			// its MaxLength of 40.
			int rows = parser.GetNumRecords(packetMaxSize, table.Clone());
			Assert.True(rows > 1);
			// The loop runs to rows inclusive and adds rows + 1 rows; for example, an answer of 30
			// gives 31 rows, one more than should fit.
			for (int i = 0; i <= rows; i++)
				table.Rows.Add((long)i, "Артикул " + i);

			DataTable fitting = table.Clone();
			for (int i = 0; i < rows; i++)
				fitting.ImportRow(table.Rows[i]);
			// Only the first rows rows go into this packet, which must stay within 2000 bytes
			// while the full table's packet must exceed it, pinning the count to the exact
			// boundary.
			byte[] packet = parser.CreatePacket(new OperationType(2), new DataType(60), new PacketCurNumber(4), new PacketIsEof(false), fitting);
			Assert.True(packet.Length <= packetMaxSize);
			Assert.True(parser.CreatePacket(new OperationType(2), new DataType(60), new PacketCurNumber(4), new PacketIsEof(false), table).Length > packetMaxSize);

			DataTable back = TableParser.GetTable(packet);
			Assert.Equal(rows, back.Rows.Count);
			Assert.Equal("Артикул " + (rows - 1), back.Rows[rows - 1]["NAME"]);
			// MaxLength travels in the packet, so the parsed NAME column gets 40 back.
			Assert.Equal(40, back.Columns["NAME"].MaxLength);
			Assert.Equal(4, ((Field32)DataCommonPackParser.GetCurNumber(packet)).Value);
			Assert.False(((FieldBool)DataCommonPackParser.GetIsEof(packet)).Value);
		}

		[Fact]
		public void ServiceErrorAndMessagePacketsCarryTheirCodeAndText()
		{
			// SrvPackParser builds the whole packet, header included, unlike QueryPacket, which
			// fills the header into a finished table packet.
			byte[] srv = SrvPackParser.CreatePacket(new PDTID("P"), new StationID("S"), new ContextID(1), new PacketID(9), new ServiceCode(ServiceCodeEnum.END_OF_SESSION));
			Assert.True(CommonPacketParser.CheckCrc16(srv));
			Assert.Equal(PacketTypeEnum.SERVICE, CommonPacketParser.GetPacketType(srv).Value);
			Assert.Equal(ServiceCodeEnum.END_OF_SESSION, SrvPackParser.GetServiceCode(srv).Value);

			// Default-constructed header fields still give a packet whose CRC checks.
			byte[] err = ErrPackParser.CreatePacket(new PDTID(), new StationID(), new ContextID(), new PacketID(), new ErrMessage("Неверная контрольная сумма"));
			Assert.True(CommonPacketParser.CheckCrc16(err));
			Assert.Equal(PacketTypeEnum.ERROR, CommonPacketParser.GetPacketType(err).Value);
			Assert.Equal("Неверная контрольная сумма", ((FieldString)ErrPackParser.GetErrMessage(err)).Value);

			// a message longer than its field is cut, not refused
			string longText = new string('x', 150);
			byte[] msg = MessageDataPackParser.CreatePacket(longText, 2, 0, 65001);
			Assert.Equal(longText.Substring(0, 100), MessageDataPackParser.GetMessage(msg));
		}
	}
}
