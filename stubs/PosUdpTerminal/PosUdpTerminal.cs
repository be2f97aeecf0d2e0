// Stand-in for the BRISARO (Aisino) POS terminal of 058 (AlriLia): UDP on 127.0.0.1. A request is
// counter (4) + UN (8) + the body of 058's MessageBuilder (code, amount, currency); a packet without a body
// asks the state of the operation with that UN. The answer is counter + type (0 denied, 1 in progress,
// 2 done, 3 busy) + UN + for "done" the layout 058's ProcessingResponseCode reads (RRN 12, cancel flag,
// operation type, amount, currency, PAN 19). A sale or refund is answered "in progress" and done at the next
// poll, after its slips went to the driver's virtual printer (TCP, cp1251, ended by 0x04: "3" client copy,
// "2" cashier copy). A cancel (code 4) carries the UN of the sale it cancels; 0xF0 closes the day.
//   mono PosUdpTerminal.exe PORT PRINTERPORT     (PORT 0: a free port) prints "PORT n" and one line per operation.
// Commands on stdin: "busy" / "deny" answer the next operation so, "card PAN" sets the card, empty line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PosUdpTerminal
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
			int printerPort = args.Length > 1 ? int.Parse(args[1], CultureInfo.InvariantCulture) : 5758;
			Terminal terminal = new Terminal(port, printerPort);
			terminal.Start();
			Console.WriteLine("PORT " + terminal.Port);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line == "quit")
					break;
				Console.WriteLine(terminal.Command(line));
			}
			terminal.Stop();
			return 0;
		}
	}

	internal sealed class Operation
	{
		public byte Code;
		public int Amount;
		public short Currency;
		public string Rrn;
		public string Pan;
		public bool Done;
		public bool Denied;
		public bool Cancelled;
	}

	public sealed class Terminal
	{
		const byte Denied = 0, InProgress = 1, Done = 2, Busy = 3;
		const byte Sale = 0, Refund = 1, Cancel = 4, CloseDay = 0xF0, GetId = 0xF1;
		static readonly Encoding Slip = Encoding.GetEncoding(1251);

		readonly UdpClient udp;
		readonly int printerPort;
		readonly object sync = new object();
		readonly Dictionary<ulong, Operation> operations = new Dictionary<ulong, Operation>();
		readonly List<ulong> batch = new List<ulong>();
		Thread thread;
		int rrnCounter = (int)(DateTime.Now.Ticks % 100000);
		string pan = "5100********0007";
		bool nextBusy, nextDeny;

		public Terminal(int port, int printerPort)
		{
			udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
			this.printerPort = printerPort;
		}

		public int Port
		{
			get { return ((IPEndPoint)udp.Client.LocalEndPoint).Port; }
		}

		public void Start()
		{
			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			udp.Close();
		}

		public string Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			lock (sync)
			{
				switch (words[0])
				{
					case "busy": nextBusy = true; return "OK busy";
					case "deny": nextDeny = true; return "OK deny";
					case "card":
						if (words.Length > 1) pan = words[1];
						return "OK card " + pan;
				}
			}
			return "ERROR unknown command " + words[0];
		}

		void Serve()
		{
			while (true)
			{
				IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
				byte[] packet;
				try
				{
					packet = udp.Receive(ref from);
				}
				catch (ObjectDisposedException)
				{
					return;
				}
				catch (SocketException)
				{
					continue;
				}
				try
				{
					byte[] answer = Answer(packet);
					if (answer != null)
						udp.Send(answer, answer.Length, from);
				}
				catch (Exception e)
				{
					Console.WriteLine("ERROR " + e.Message);
				}
			}
		}

		byte[] Answer(byte[] packet)
		{
			if (packet.Length < 12)
				return null;
			int counter = BitConverter.ToInt32(packet, 0);
			byte[] unBytes = new byte[8];
			Array.Copy(packet, 4, unBytes, 0, 8);
			ulong un = BitConverter.ToUInt64(unBytes, 0);

			lock (sync)
			{
				if (packet.Length == 12)
				{
					if (counter == 0 && un == 0)
						return Reply(0, Done, null, null);
					Operation known;
					if (!operations.TryGetValue(un, out known))
						return Reply(counter, Denied, unBytes, null);
					if (!known.Done && !known.Denied)
						Complete(known, un);
					return known.Denied ? Reply(counter, Denied, unBytes, null) : Reply(counter, Done, unBytes, Layout(known, known.Code));
				}

				byte code = packet[12];
				int amount = packet.Length >= 17 ? BitConverter.ToInt32(packet, 13) : 0;
				short currency = packet.Length >= 19 ? BitConverter.ToInt16(packet, 17) : (short)0;

				if (nextBusy)
				{
					nextBusy = false;
					Console.WriteLine("BUSY " + un);
					return Reply(counter, Busy, null, null);
				}
				if (nextDeny && code != CloseDay && code != GetId)
				{
					nextDeny = false;
					operations[un] = new Operation { Code = code, Amount = amount, Currency = currency, Denied = true };
					Console.WriteLine("DENIED " + code + " " + un + " " + amount);
					return Reply(counter, Denied, unBytes, null);
				}

				switch (code)
				{
					case Sale:
					case Refund:
					{
						Operation op;
						if (operations.TryGetValue(un, out op))
							return op.Denied ? Reply(counter, Denied, unBytes, null) : Reply(counter, op.Done ? Done : InProgress, unBytes, op.Done ? Layout(op, op.Code) : null);
						op = new Operation { Code = code, Amount = amount, Currency = currency, Pan = pan,
							Rrn = (++rrnCounter).ToString("000000000000") };
						operations[un] = op;
						batch.Add(un);
						Console.WriteLine((code == Sale ? "SALE " : "REFUND ") + un + " " + amount + " " + op.Rrn);
						return Reply(counter, InProgress, unBytes, null);
					}
					case Cancel:
					{
						Operation op;
						if (!operations.TryGetValue(un, out op) || op.Denied || !op.Done || op.Code != Sale && op.Code != Refund)
						{
							Console.WriteLine("CANCEL-NOTFOUND " + un);
							return Reply(counter, Denied, unBytes, null);
						}
						if (!op.Cancelled)
						{
							op.Cancelled = true;
							Print('3', Text(op, "ОТМЕНА", "КОПИЯ КЛИЕНТА"));
							Print('2', Text(op, "ОТМЕНА", "КОПИЯ КАССИРА"));
							Console.WriteLine("CANCEL " + un + " " + op.Amount);
						}
						return Reply(counter, Done, unBytes, Layout(op, Cancel));
					}
					case CloseDay:
					{
						StringBuilder sb = new StringBuilder("ЗАКРЫТИЕ ДНЯ\r\n");
						int sales = 0, refunds = 0;
						foreach (ulong key in batch)
						{
							Operation op = operations[key];
							if (!op.Done || op.Cancelled) continue;
							if (op.Code == Sale) sales += op.Amount; else refunds += op.Amount;
						}
						sb.Append("ОПЛАТЫ ").Append(Money(sales)).Append("\r\nВОЗВРАТЫ ").Append(Money(refunds)).Append("\r\n");
						Print('0', sb.ToString());
						Console.WriteLine("CLOSEDAY " + batch.Count);
						batch.Clear();
						return Reply(counter, Done, unBytes, Layout(new Operation { Code = code, Rrn = "", Pan = "" }, code));
					}
					case GetId:
						return Reply(counter, Done, unBytes, Layout(new Operation { Code = code, Rrn = "", Pan = "" }, code));
				}
				return Reply(counter, Denied, unBytes, null);
			}
		}

		void Complete(Operation op, ulong un)
		{
			string title = op.Code == Sale ? "ОПЛАТА" : "ВОЗВРАТ";
			Print('6', "КАРТА " + op.Pan);
			Print('3', Text(op, title, "КОПИЯ КЛИЕНТА"));
			Print('2', Text(op, title, "КОПИЯ КАССИРА"));
			op.Done = true;
			Console.WriteLine("DONE " + un);
		}

		static byte[] Reply(int counter, byte type, byte[] un, byte[] data)
		{
			List<byte> bytes = new List<byte>(BitConverter.GetBytes(counter));
			bytes.Add(type);
			if (un != null) bytes.AddRange(un);
			if (data != null) bytes.AddRange(data);
			return bytes.ToArray();
		}

		static byte[] Layout(Operation op, byte type)
		{
			List<byte> bytes = new List<byte>();
			bytes.AddRange(Encoding.ASCII.GetBytes((op.Rrn ?? "").PadRight(12).Substring(0, 12)));
			bytes.Add((byte)(op.Cancelled ? 1 : 0));
			bytes.Add(type);
			bytes.AddRange(BitConverter.GetBytes(op.Amount));
			bytes.AddRange(BitConverter.GetBytes(op.Currency));
			bytes.AddRange(Encoding.ASCII.GetBytes((op.Pan ?? "").PadRight(19).Substring(0, 19)));
			return bytes.ToArray();
		}

		static string Text(Operation op, string title, string copy)
		{
			return title + "\r\n" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "\r\nКАРТА " + op.Pan + "\r\nСУММА "
				+ Money(op.Amount) + "\r\nRRN " + op.Rrn + "\r\n" + copy + "\r\n";
		}

		static string Money(int minor)
		{
			return (minor / 100m).ToString("0.00", CultureInfo.InvariantCulture);
		}

		/// <summary>One message to the driver's virtual printer: kind, text, 0x04; it answers 0x04.</summary>
		void Print(char kind, string text)
		{
			try
			{
				using (TcpClient client = new TcpClient())
				{
					client.Connect(IPAddress.Loopback, printerPort);
					NetworkStream stream = client.GetStream();
					byte[] bytes = Slip.GetBytes(kind + text + "\u0004");
					stream.Write(bytes, 0, bytes.Length);
					client.ReceiveTimeout = 10000;
					stream.ReadByte();
				}
				Console.WriteLine("PRINTED " + kind);
			}
			catch (Exception e)
			{
				Console.WriteLine("PRINTER-ERROR " + e.Message);
			}
		}
	}
}
