// Stand-in for the card processing host (the "ppServer" of 039 MarkoPlus and 002 BPC): a TCP server on
// 127.0.0.1 that reads one request per connection in 039's TLV layout (AlnoTec.Builders.MessageTags), answers it
// and closes. It approves sales, refunds and cash withdrawals with an auth code of its own and the receipt number
// sent, echoing the amount, with a slip in two parts (cashier and client copy, each ended by a line "ESC i");
// it cancels a sale it holds by its receipt number (RCode); settlement and reports come from its batch.
//   mono TrposHost.exe [PORT]     (0 or none: a free port) prints "PORT n", then one line per operation.
// Commands on stdin: "decline [CODE]" declines the next operation, "autocancel" makes the next sale, refund or
// settlement ask for an auto-cancel first, "card PAN" sets the card number, an empty line or "quit" ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TrposHost
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
			Host host = new Host(port);
			Console.Out.Flush();
			host.Start();
			Console.WriteLine("PORT " + host.Port);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line == "quit")
					break;
				Console.WriteLine(host.Command(line));
			}
			host.Stop();
			return 0;
		}
	}

	/// <summary>One operation the host answered.</summary>
	internal sealed class Operation
	{
		public string Code;
		public int RecNumber;
		public int Amount;
		public string Currency;
		public string AuthCode;
		public string Pan;
		public bool Cancelled;
	}

	public sealed class Host
	{
		const int Request = 0xE1, Response = 0xE2;
		const int TOperation = 0xC1, TEcr = 0xC2, TRecNumber = 0xC3, TAmount = 0xC4, TCurrency = 0xC5, TReportType = 0xC6,
			TStatus = 0xC7, THostCode = 0xC8, THostText = 0xC9, TAuthCode = 0xCA, TPan = 0xCB, TCheck = 0xCC;
		const string Sale = "1", Refund = "2", Cancel = "3", AutoCancel = "4", Settlement = "5", Report = "6",
			PinpadTest = "7", ReadJournal = "8", CashWithdrawal = "9";
		static readonly string Cut = "\x1Bi";
		static readonly Encoding SlipEncoding = Encoding.GetEncoding(1251);

		readonly TcpListener listener;
		readonly object sync = new object();
		readonly List<Operation> batch = new List<Operation>();
		readonly Dictionary<int, byte[]> journal = new Dictionary<int, byte[]>();
		Thread thread;
		int authCounter = 100000 + (int)(DateTime.Now.Ticks % 800000);
		int batchNumber = 1;
		string declineCode;
		bool autoCancel;
		string pan = "4111********1111";

		public Host(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		public void Start()
		{
			listener.Start();
			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			listener.Stop();
		}

		/// <summary>A user command; the answer is printed.</summary>
		public string Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			lock (sync)
			{
				switch (words[0])
				{
					case "decline":
						declineCode = words.Length > 1 ? words[1] : "05";
						return "OK decline " + declineCode;
					case "autocancel":
						autoCancel = true;
						return "OK autocancel";
					case "card":
						if (words.Length > 1)
							pan = words[1];
						return "OK card " + pan;
				}
			}
			return "ERROR unknown command " + words[0];
		}

		void Serve()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					using (client)
					{
						NetworkStream stream = client.GetStream();
						byte[] request = ReadObject(stream);
						byte[] reply = Answer(request);
						stream.Write(reply, 0, reply.Length);
						stream.Flush();
					}
				}
				catch (Exception e)
				{
					Console.WriteLine("ERROR " + e.Message);
				}
			}
		}

		/// <summary>Reads one whole TLV object (tag, length, value) from the stream.</summary>
		static byte[] ReadObject(Stream stream)
		{
			MemoryStream ms = new MemoryStream();
			int tag = ReadByte(stream, ms);
			if ((tag & 0x1F) == 0x1F)
				while ((ReadByte(stream, ms) & 0x80) != 0) { }
			int length = ReadByte(stream, ms);
			if (length > 0x7F)
			{
				int n = length & 0x7F;
				length = 0;
				for (int i = 0; i < n; i++)
					length = (length << 8) | ReadByte(stream, ms);
			}
			for (int i = 0; i < length; i++)
				ReadByte(stream, ms);
			return ms.ToArray();
		}

		static int ReadByte(Stream stream, MemoryStream copy)
		{
			int b = stream.ReadByte();
			if (b < 0)
				throw new IOException("connection closed in the middle of a message");
			copy.WriteByte((byte)b);
			return b;
		}

		internal static Dictionary<int, byte[]> Decode(byte[] data, int offset, int count, out int outerTag)
		{
			Dictionary<int, byte[]> fields = new Dictionary<int, byte[]>();
			outerTag = 0;
			int pos = offset, end = offset + count;
			while (pos < end)
			{
				int tag = data[pos++];
				if ((tag & 0x1F) == 0x1F)
				{
					do { tag = (tag << 8) | data[pos]; } while ((data[pos++] & 0x80) != 0);
				}
				int length = data[pos++];
				if (length > 0x7F)
				{
					int n = length & 0x7F;
					length = 0;
					for (int i = 0; i < n; i++)
						length = (length << 8) | data[pos++];
				}
				if ((tag & 0x20) != 0)
				{
					int inner;
					outerTag = tag;
					return Decode(data, pos, length, out inner);
				}
				byte[] value = new byte[length];
				Array.Copy(data, pos, value, 0, length);
				fields[tag] = value;
				pos += length;
			}
			return fields;
		}

		static void Put(List<byte> body, int tag, byte[] value)
		{
			body.Add((byte)tag);
			if (value.Length > 0x7F)
			{
				// Length in hex as 039's HelperOperations writes it, after 0x80 + its byte count.
				string hex = value.Length.ToString("X").PadLeft(value.Length > 255 ? 4 : 2, '0');
				body.Add((byte)(0x80 | hex.Length / 2));
				for (int i = 0; i < hex.Length; i += 2)
					body.Add(byte.Parse(hex.Substring(i, 2), NumberStyles.HexNumber));
			}
			else
			{
				body.Add((byte)value.Length);
			}
			body.AddRange(value);
		}

		static void Put(List<byte> body, int tag, string value)
		{
			if (value != null)
				Put(body, tag, Encoding.ASCII.GetBytes(value));
		}

		static string Text(Dictionary<int, byte[]> fields, int tag)
		{
			byte[] v;
			return fields.TryGetValue(tag, out v) ? Encoding.ASCII.GetString(v) : null;
		}

		static int Number(Dictionary<int, byte[]> fields, int tag)
		{
			string s = Text(fields, tag);
			int n;
			return s != null && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out n) ? n : 0;
		}

		static byte[] Frame(List<byte> body)
		{
			List<byte> message = new List<byte>();
			Put(message, Response, body.ToArray());
			return message.ToArray();
		}

		byte[] Answer(byte[] request)
		{
			int outer;
			Dictionary<int, byte[]> f = Decode(request, 0, request.Length, out outer);
			string op = Text(f, TOperation);
			int ecr = Number(f, TEcr);
			int rec = Number(f, TRecNumber);
			int amount = Number(f, TAmount);
			string currency = Text(f, TCurrency);
			List<byte> body = new List<byte>();
			Put(body, TOperation, op);

			lock (sync)
			{
				if (outer != Request || op == null)
				{
					Put(body, TStatus, "1");
					Put(body, THostCode, "30");
					Put(body, THostText, "FORMAT ERROR");
					Console.WriteLine("BAD REQUEST");
					return Frame(body);
				}

				if (autoCancel && (op == Sale || op == Refund || op == Settlement || op == CashWithdrawal))
				{
					autoCancel = false;
					Put(body, TStatus, "3");
					Put(body, THostCode, "AC");
					Put(body, THostText, "AUTOCANCEL REQUIRED");
					if (amount > 0)
						Put(body, TAmount, amount.ToString(CultureInfo.InvariantCulture));
					Console.WriteLine("AUTOCANCEL-REQUIRED " + op + " " + rec);
					return Frame(body);
				}

				if (declineCode != null && op != ReadJournal && op != PinpadTest)
				{
					string code = declineCode;
					declineCode = null;
					Put(body, TStatus, "1");
					Put(body, THostCode, code);
					Put(body, THostText, "DECLINED");
					Put(body, TRecNumber, rec > 0 ? rec.ToString(CultureInfo.InvariantCulture) : null);
					if (amount > 0)
						Put(body, TAmount, amount.ToString(CultureInfo.InvariantCulture));
					Console.WriteLine("DECLINED " + op + " " + rec + " " + amount + " " + code);
					byte[] declined = Frame(body);
					if (rec > 0 && op != Cancel)
						journal[rec] = declined;
					return declined;
				}

				switch (op)
				{
					case Sale:
					case Refund:
					case CashWithdrawal:
					{
						Operation o = new Operation { Code = op, RecNumber = rec, Amount = amount, Currency = currency, Pan = pan,
							AuthCode = (authCounter++ % 1000000).ToString("000000") };
						batch.Add(o);
						Approve(body, o.RecNumber, amount, o.AuthCode, o.Pan);
						string title = op == Sale ? "ОПЛАТА" : op == Refund ? "ВОЗВРАТ" : "ВЫДАЧА НАЛИЧНЫХ";
						Put(body, TCheck, SlipEncoding.GetBytes(Slip(ecr, o, title, "КОПИЯ КАССИРА") + Slip(ecr, o, title, "КОПИЯ КЛИЕНТА")));
						Console.WriteLine((op == Sale ? "SALE " : op == Refund ? "REFUND " : "WITHDRAW ") + rec + " " + amount + " " + o.AuthCode);
						byte[] reply = Frame(body);
						journal[rec] = reply;
						return reply;
					}
					case Cancel:
					{
						Operation sale = batch.Find(o => o.RecNumber == rec && (o.Code == Sale || o.Code == CashWithdrawal) && !o.Cancelled);
						if (sale == null || (amount > 0 && amount != sale.Amount))
						{
							Put(body, TStatus, "1");
							Put(body, THostCode, "12");
							Put(body, THostText, "NO SUCH OPERATION");
							Put(body, TRecNumber, rec.ToString(CultureInfo.InvariantCulture));
							Put(body, TAmount, amount.ToString(CultureInfo.InvariantCulture));
							Console.WriteLine("CANCEL-NOTFOUND " + rec);
							return Frame(body);
						}
						sale.Cancelled = true;
						Operation c = new Operation { Code = Cancel, RecNumber = rec, Amount = sale.Amount, Pan = sale.Pan, AuthCode = sale.AuthCode };
						batch.Add(c);
						Approve(body, rec, sale.Amount, sale.AuthCode, sale.Pan);
						Put(body, TCheck, SlipEncoding.GetBytes(Slip(ecr, c, "ОТМЕНА", "КОПИЯ КАССИРА") + Slip(ecr, c, "ОТМЕНА", "КОПИЯ КЛИЕНТА")));
						Console.WriteLine("CANCEL " + rec + " " + sale.Amount);
						return Frame(body);
					}
					case AutoCancel:
					{
						Put(body, TStatus, "0");
						Put(body, THostCode, "00");
						Put(body, THostText, "APPROVED");
						Put(body, TRecNumber, rec.ToString(CultureInfo.InvariantCulture));
						Put(body, TCheck, SlipEncoding.GetBytes("АВТООТМЕНА\nЧЕК " + rec + "\n" + Cut + "\n"));
						Console.WriteLine("AUTOCANCEL " + rec);
						return Frame(body);
					}
					case Settlement:
					{
						string totals = Totals("СВЕРКА ИТОГОВ", ecr);
						Put(body, TStatus, "0");
						Put(body, THostCode, "00");
						Put(body, THostText, "APPROVED");
						Put(body, TRecNumber, rec > 0 ? rec.ToString(CultureInfo.InvariantCulture) : null);
						Put(body, TCheck, SlipEncoding.GetBytes(totals + Cut + "\n"));
						Console.WriteLine("SETTLEMENT " + batch.Count);
						batch.Clear();
						batchNumber++;
						return Frame(body);
					}
					case Report:
					{
						string type = Text(f, TReportType) ?? "0";
						StringBuilder sb = new StringBuilder(Totals(type == "2" ? "ЖУРНАЛ ОПЕРАЦИЙ" : "КРАТКИЙ ОТЧЕТ", ecr));
						if (type != "0")
						{
							foreach (Operation o in batch)
								sb.Append(Name(o.Code)).Append(" ЧЕК ").Append(o.RecNumber).Append(' ').Append(Money(o.Amount))
									.Append(" КОД ").Append(o.AuthCode).Append('\n');
						}
						Put(body, TStatus, "0");
						Put(body, THostCode, "00");
						Put(body, THostText, "APPROVED");
						Put(body, TCheck, SlipEncoding.GetBytes(sb + Cut + "\n"));
						Console.WriteLine("REPORT " + type + " " + batch.Count);
						return Frame(body);
					}
					case PinpadTest:
						Put(body, TStatus, "0");
						Put(body, THostCode, "00");
						Put(body, THostText, "APPROVED");
						Console.WriteLine("TEST");
						return Frame(body);
					case ReadJournal:
					{
						byte[] kept;
						Console.WriteLine("JOURNAL " + rec);
						if (journal.TryGetValue(rec, out kept))
							return kept;
						Put(body, TStatus, "1");
						Put(body, THostCode, "12");
						Put(body, THostText, "NO SUCH OPERATION");
						return Frame(body);
					}
				}

				Put(body, TStatus, "1");
				Put(body, THostCode, "12");
				Put(body, THostText, "UNKNOWN OPERATION");
				Console.WriteLine("UNKNOWN " + op);
				return Frame(body);
			}
		}

		static void Approve(List<byte> body, int rec, int amount, string authCode, string pan)
		{
			Put(body, TStatus, "0");
			Put(body, THostCode, "00");
			Put(body, THostText, "APPROVED");
			Put(body, TRecNumber, rec.ToString(CultureInfo.InvariantCulture));
			Put(body, TAmount, amount.ToString(CultureInfo.InvariantCulture));
			Put(body, TAuthCode, authCode);
			Put(body, TPan, pan);
		}

		string Slip(int ecr, Operation o, string title, string copy)
		{
			return "ТЕРМИНАЛ " + ecr + "\n" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "\n" + title + "\n"
				+ "КАРТА " + o.Pan + "\n" + "СУММА " + Money(o.Amount) + " " + (o.Currency ?? "") + "\n"
				+ "КОД АВТОРИЗАЦИИ " + o.AuthCode + "\n" + "ЧЕК " + o.RecNumber + "\n" + copy + "\n" + Cut + "\n";
		}

		string Totals(string title, int ecr)
		{
			int sales = 0, salesSum = 0, refunds = 0, refundsSum = 0, cancels = 0, cancelsSum = 0;
			foreach (Operation o in batch)
			{
				if (o.Code == Sale || o.Code == CashWithdrawal) { sales++; salesSum += o.Amount; }
				else if (o.Code == Refund) { refunds++; refundsSum += o.Amount; }
				else if (o.Code == Cancel) { cancels++; cancelsSum += o.Amount; }
			}
			return title + "\nТЕРМИНАЛ " + ecr + " ПАКЕТ " + batchNumber + "\n"
				+ "ОПЛАТЫ " + sales + " " + Money(salesSum) + "\n"
				+ "ОТМЕНЫ " + cancels + " " + Money(cancelsSum) + "\n"
				+ "ВОЗВРАТЫ " + refunds + " " + Money(refundsSum) + "\n"
				+ "ИТОГО " + Money(salesSum - cancelsSum - refundsSum) + "\n";
		}

		static string Name(string code)
		{
			switch (code)
			{
				case Sale: return "ОПЛАТА";
				case Refund: return "ВОЗВРАТ";
				case Cancel: return "ОТМЕНА";
				case CashWithdrawal: return "ВЫДАЧА";
			}
			return code;
		}

		static string Money(int minor)
		{
			return (minor / 100m).ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}
