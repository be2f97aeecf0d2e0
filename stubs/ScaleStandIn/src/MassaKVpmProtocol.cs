using System;
using System.Collections.Generic;
using System.Text;

namespace ScaleStandIn
{
	/// <summary>
	/// Massa-K VPM label scale: packets F8 55 CE, 16-bit length, command and data, 16-bit CRC (all
	/// numbers little-endian). Keeps the articles written to it (WriteFile, file 1), answers the
	/// sales totals read from it (ReadFile, file 7) with the sales given by AddSale, and clears
	/// files on ResetFiles.
	/// </summary>
	public class MassaKVpmProtocol : ScaleProtocol
	{
		private const byte ResetFiles = 0x81, WriteFile = 0x82, ReadFile = 0x85;
		private const byte AckResetFiles = 0x41, AckWriteFile = 0x42, AckReadFile = 0x45, Nack = 0xF0;
		private const byte ArticleFile = 1, TotalFile = 7;
		private const int SalesPerBlock = 16, SaleRecordSize = 28;
		private static readonly byte[] header = { 0xF8, 0x55, 0xCE };

		/// <summary>An article as the scale keeps it.</summary>
		public class Article
		{
			public int Number;
			public int Price;
			public int Tare;
			public int Code;
			public int ShelfLifeMinutes;
			public string Name;

			public override string ToString()
			{
				return "article " + Number + " \"" + Name + "\" price " + Price + " tare " + Tare + " code " + Code
					+ " shelf life " + ShelfLifeMinutes + " min";
			}
		}

		private readonly SortedDictionary<int, Article> articles = new SortedDictionary<int, Article>();
		private readonly SortedDictionary<int, int> sales = new SortedDictionary<int, int>();
		private int nextBlock = 1;

		/// <summary>Raised with a line telling what the scale was asked to do.</summary>
		public event Action<string> Message;

		public Article[] Articles
		{
			get { lock (this) return new List<Article>(articles.Values).ToArray(); }
		}

		/// <summary>A sale weighed on the scale: adds grams to the article's total.</summary>
		public void AddSale(int articleNumber, int grams)
		{
			lock (this)
			{
				int total;
				sales.TryGetValue(articleNumber, out total);
				sales[articleNumber] = total + grams;
			}
		}

		protected override byte[] TakeRequest()
		{
			// resynchronise on the header
			while (input.Count >= header.Length && !(input[0] == header[0] && input[1] == header[1] && input[2] == header[2]))
			{
				input.RemoveAt(0);
			}
			if (input.Count < header.Length + 2) return null;
			int length = input[3] | (input[4] << 8);
			if (input.Count < header.Length + 2 + length + 2) return null;
			byte[] body = input.GetRange(header.Length + 2, length).ToArray();
			int crc = input[header.Length + 2 + length] | (input[header.Length + 3 + length] << 8);
			input.RemoveRange(0, header.Length + 4 + length);
			if (length == 0 || (ushort)CRC16(body, 0, body.Length) != crc)
			{
				return Packet(Nack);
			}
			switch (body[0])
			{
				case WriteFile:
					return Write(body);
				case ReadFile:
					return Read(body);
				case ResetFiles:
					return Reset(body);
				default:
					return Packet(Nack);
			}
		}

		/// <summary>cmd, file, int16, int16, int16 record length; record: int32 number, int16 length, data.</summary>
		private byte[] Write(byte[] body)
		{
			if (body.Length < 14 || body[1] != ArticleFile) return Packet(Nack);
			int number = Int32(body, 8);
			byte[] data = new byte[Math.Min(Int16(body, 12), body.Length - 14)];
			Array.Copy(body, 14, data, 0, data.Length);
			if (data.Length < 40) return Packet(Nack);
			Article article = new Article();
			article.Number = number;
			article.Price = Int32(data, 5);
			article.Tare = Int32(data, 9);
			article.Code = Int32(data, 13);
			article.ShelfLifeMinutes = Int32(data, 23);
			// the name: 0, length, text (code page 1251), CR
			int nameLength = Math.Min(data[38], data.Length - 39);
			article.Name = Encoding.GetEncoding(1251).GetString(data, 39, nameLength);
			articles[number] = article;
			OnMessage(article.ToString());
			return Packet(AckWriteFile);
		}

		/// <summary>
		/// Sales totals in blocks; each read gives the next block. Reply data: file, int16 block,
		/// int16 block count, int16 data length, then 28-byte records (int32 article at 0, int32
		/// grams at 16).
		/// </summary>
		private byte[] Read(byte[] body)
		{
			if (body.Length < 2 || body[1] != TotalFile) return Packet(Nack);
			List<KeyValuePair<int, int>> all = new List<KeyValuePair<int, int>>(sales);
			int blocks = Math.Max(1, (all.Count + SalesPerBlock - 1) / SalesPerBlock);
			if (nextBlock > blocks) nextBlock = 1;
			int block = nextBlock;
			nextBlock = block == blocks ? 1 : block + 1;

			List<byte> records = new List<byte>();
			for (int i = (block - 1) * SalesPerBlock; i < Math.Min(all.Count, block * SalesPerBlock); i++)
			{
				byte[] record = new byte[SaleRecordSize];
				PutInt32(record, 0, all[i].Key);
				PutInt32(record, 16, all[i].Value);
				records.AddRange(record);
			}
			List<byte> data = new List<byte>();
			data.Add(TotalFile);
			data.AddRange(Bytes16(block));
			data.AddRange(Bytes16(blocks));
			data.AddRange(Bytes16(records.Count));
			data.AddRange(records);
			OnMessage("sales read, block " + block + " of " + blocks);
			return Packet(AckReadFile, data.ToArray());
		}

		/// <summary>cmd, int32 mask of files: 1 articles, 0x20 keyboard, 0x40 sales totals.</summary>
		private byte[] Reset(byte[] body)
		{
			if (body.Length < 5) return Packet(Nack);
			int mask = Int32(body, 1);
			if ((mask & 0x01) != 0) articles.Clear();
			if ((mask & 0x40) != 0) sales.Clear();
			OnMessage("files cleared, mask 0x" + mask.ToString("X"));
			return Packet(AckResetFiles);
		}

		private void OnMessage(string text)
		{
			Action<string> handler = Message;
			if (handler != null) handler(text);
		}

		#region packets
		private static byte[] Packet(byte command)
		{
			return Packet(command, new byte[0]);
		}

		private static byte[] Packet(byte command, byte[] data)
		{
			List<byte> body = new List<byte>();
			body.Add(command);
			body.AddRange(data);
			List<byte> packet = new List<byte>(header);
			packet.AddRange(Bytes16(body.Count));
			packet.AddRange(body);
			packet.AddRange(Bytes16(CRC16(body.ToArray(), 0, body.Count)));
			return packet.ToArray();
		}

		private static int Int16(byte[] source, int at)
		{
			return source[at] | (source[at + 1] << 8);
		}

		private static int Int32(byte[] source, int at)
		{
			return source[at] | (source[at + 1] << 8) | (source[at + 2] << 16) | (source[at + 3] << 24);
		}

		private static void PutInt32(byte[] target, int at, int value)
		{
			for (int i = 0; i < 4; i++) target[at + i] = (byte)(value >> (8 * i));
		}

		private static byte[] Bytes16(int value)
		{
			return new byte[] { (byte)value, (byte)(value >> 8) };
		}

		/// <summary>The scale's CRC (polynomial 0x1021, fed with the high byte of the running CRC).</summary>
		private static int CRC16(byte[] data, int start, int length)
		{
			int crc = 0;
			for (int i = 0; i < length; i++)
			{
				int highByteCrc = 0;
				int counter = (crc >> 8) << 8;
				for (int j = 0; j < 8; j++)
				{
					if (((counter ^ highByteCrc) & 0x8000) != 0)
						highByteCrc = ((highByteCrc << 1) ^ 0x1021) & 0xFFFF;
					else
						highByteCrc = (highByteCrc << 1) & 0xFFFF;
					counter = (counter << 1) & 0xFFFF;
				}
				crc = (highByteCrc ^ (crc << 8) ^ data[start + i]) & 0xFFFF;
			}
			return crc;
		}
		#endregion
	}
}
