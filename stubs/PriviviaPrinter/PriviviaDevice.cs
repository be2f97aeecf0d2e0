// The Privivia-01 printer behind the stand-in's pseudo-terminal: frames, work day, receipt, payments, counters, journal.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using StandIns;

namespace PriviviaPrinter
{
	public sealed class PriviviaDevice : IDisposable
	{
		private const byte STX = 0x02, ETX = 0x03, ACK = 0x06, NAK = 0x15, SYN = 0x16, FS = 0x1C;
		private static readonly Encoding Cp866 = Encoding.GetEncoding(866);
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		private readonly PseudoTerminal pty;
		private readonly object sync = new object();
		private readonly Queue<byte> input = new Queue<byte>();
		private readonly AutoResetEvent arrived = new AutoResetEvent(false);
		private volatile bool stopped;
		private readonly Thread reader, worker;

		private int failNext, failNextSkno, lastSkno;
		private bool dayOpen, receiptOpen, notFiscalOpen;
		private int receiptType;
		private int receiptNumber, zNumber;
		private string lastUid = string.Empty;
		private decimal lastSum;
		private decimal[] lastTaxes = new decimal[6];
		private readonly List<Item> items = new List<Item>();
		private readonly List<string> receiptLines = new List<string>();
		private decimal receiptDiscount;
		private readonly Dictionary<int, List<string>> journal = new Dictionary<int, List<string>>();
		private readonly Dictionary<int, decimal> counters = new Dictionary<int, decimal>();
		private readonly Dictionary<int, string> parameters = new Dictionary<int, string> { { 26, "48" } };
		private readonly List<string> printed = new List<string>();

		/// <summary>Where it reports what it prints and registers (the console in the program).</summary>
		public Action<string> Output;

		private sealed class Item
		{
			public string Name, Barcode;
			public decimal Qty, Price, Sum;
			public int Tax;
		}

		public PriviviaDevice()
		{
			pty = new PseudoTerminal();
			reader = new Thread(delegate()
			{
				try
				{
					while (!stopped)
					{
						byte[] data = pty.Read();
						lock (input)
							foreach (byte b in data)
								input.Enqueue(b);
						arrived.Set();
					}
				}
				catch (Exception)
				{
				}
			});
			reader.IsBackground = true;
			reader.Start();
			worker = new Thread(Work);
			worker.IsBackground = true;
			worker.Start();
		}

		/// <summary>The path the manager opens.</summary>
		public string PortName
		{
			get { return pty.Path; }
		}

		/// <summary>What it printed: "LINE text".</summary>
		public string[] Printed
		{
			get { lock (sync) return printed.ToArray(); }
		}

		/// <summary>A counter of the work day (codes of the manager's FiscalDeviceCounters).</summary>
		public decimal Counter(int code)
		{
			lock (sync) return counters.ContainsKey(code) ? counters[code] : 0m;
		}

		/// <summary>The next command fails with this error (with an SKNO code for error 32).</summary>
		public void FailNext(int error, int skno)
		{
			lock (sync)
			{
				failNext = error;
				failNextSkno = skno;
			}
		}

		public void Dispose()
		{
			stopped = true;
			// The reader waits in the pseudo-terminal's read, which never returns without data: a byte written to the
			// slave side lets it see the stop before the master is closed (and its descriptor is reused by another).
			try
			{
				using (System.IO.FileStream slave = new System.IO.FileStream(pty.Path, System.IO.FileMode.Open, System.IO.FileAccess.Write))
					slave.WriteByte(0);
			}
			catch (Exception)
			{
			}
			reader.Join(2000);
			worker.Join(2000);
			pty.Dispose();
		}

		#region Link

		private byte Next()
		{
			while (true)
			{
				lock (input)
					if (input.Count > 0)
						return input.Dequeue();
				arrived.WaitOne(100);
				if (stopped)
					throw new ObjectDisposedException("pty");
			}
		}

		private void Work()
		{
			try
			{
				while (!stopped)
				{
					byte b = Next();
					if (b != STX)
						continue;
					List<byte> frame = new List<byte> { STX };
					do
						frame.Add(b = Next());
					while (b != ETX);
					Handle(frame.ToArray());
				}
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private static byte Lrc(byte[] data, int from, int to)
		{
			byte lrc = 0;
			for (int i = from; i < to; i++)
				lrc ^= data[i];
			return lrc;
		}

		private void Handle(byte[] frame)
		{
			int end = frame.Length - 3;
			if (frame.Length < 7 || frame[3] != FS || Lrc(frame, 1, end).ToString("X2") != Encoding.ASCII.GetString(frame, end, 2))
			{
				pty.Write(new[] { NAK });
				return;
			}
			int command = int.Parse(Encoding.ASCII.GetString(frame, 1, 2), Inv);
			// the journal's lines answer the command themselves
			if (command != 45)
				pty.Write(new[] { ACK });

			List<string> fields = new List<string>();
			int start = 4;
			for (int i = 4; i < end; i++)
				if (frame[i] == FS)
				{
					fields.Add(Cp866.GetString(frame, start, i - start));
					start = i + 1;
				}

			List<string> answer = new List<string>();
			int error;
			lock (sync)
			{
				error = failNext;
				failNext = 0;
				if (error != 0)
				{
					lastSkno = error == 32 ? failNextSkno : 0;
				}
				else if (command == 45)
				{
					Journal(fields);
					return;
				}
				else
				{
					try
					{
						error = Execute(command, fields, answer);
					}
					catch (FormatException)
					{
						error = 3;
					}
					catch (ArgumentOutOfRangeException)
					{
						error = 3;
					}
				}
			}
			Reply(command, error, error == 0 ? answer : new List<string>());
		}

		private void Reply(int command, int error, List<string> data)
		{
			List<byte> reply = new List<byte> { STX };
			reply.AddRange(Encoding.ASCII.GetBytes(command.ToString("00", Inv)));
			reply.Add(FS);
			reply.AddRange(Encoding.ASCII.GetBytes(error.ToString("00", Inv)));
			reply.Add(FS);
			foreach (string field in data)
			{
				reply.AddRange(Cp866.GetBytes(field));
				reply.Add(FS);
			}
			byte lrc = Lrc(reply.ToArray(), 1, reply.Count);
			reply.AddRange(Encoding.ASCII.GetBytes(lrc.ToString("X2")));
			reply.Add(ETX);
			pty.Write(reply.ToArray());
		}

		/// <summary>The journal of a receipt: a line at a time, each after the manager's ACK; then an end frame.</summary>
		private void Journal(List<string> fields)
		{
			int number = int.Parse(fields[0], Inv);
			if (journal.ContainsKey(number))
			{
				foreach (string text in journal[number])
				{
					List<byte> line = new List<byte>(Cp866.GetBytes(text)) { 0x0D, 0x0A };
					line.Add(Lrc(line.ToArray(), 0, line.Count));
					for (int attempt = 0; attempt < 3; attempt++)
					{
						pty.Write(line.ToArray());
						byte answer = WaitAnswer();
						if (answer != NAK)
							break;
					}
				}
			}
			Reply(45, journal.ContainsKey(number) ? 0 : 26, new List<string>());
		}

		private byte WaitAnswer()
		{
			DateTime until = DateTime.Now.AddSeconds(3);
			while (DateTime.Now < until)
			{
				lock (input)
					if (input.Count > 0)
						return input.Dequeue();
				arrived.WaitOne(50);
			}
			return 0;
		}

		#endregion

		#region Commands

		private void Print(string line)
		{
			printed.Add("LINE " + line);
			if (receiptOpen || notFiscalOpen)
				receiptLines.Add(line);
			Output?.Invoke("LINE " + line);
		}

		private void Add(int counter, decimal value)
		{
			counters[counter] = (counters.ContainsKey(counter) ? counters[counter] : 0m) + value;
		}

		private static decimal Dec(string value)
		{
			return decimal.Parse(value.Replace(" ", string.Empty), Inv);
		}

		private static string Money(decimal value)
		{
			return value.ToString("0.00", Inv);
		}

		private decimal Total
		{
			get { return items.Sum(i => i.Sum) - receiptDiscount; }
		}

		private static readonly string[] Titles = { "ЧЕК ПРОДАЖИ", "ЧЕК ВОЗВРАТА", "ЧЕК АННУЛИРОВАНИЯ", "ПРЕДЧЕК", "СЧЕТ" };

		private int Execute(int command, List<string> f, List<string> answer)
		{
			switch (command)
			{
				case 61:   // Sy: fiscal status (two bytes), SKNO used, SKNO status (two bytes, high first)
				{
					int fiscal = (receiptOpen ? 0x01 : 0) | (notFiscalOpen ? 0x02 : 0) | (receiptNumber > 0 ? 0x04 : 0) | 0x10 | (receiptOpen && receiptType == 1 ? 0x08 : 0);
					int skno = 0x800 | 0x04 | (dayOpen ? 0x80 : 0);
					answer.AddRange(new[] { (fiscal & 0xFF).ToString(Inv), (fiscal >> 8).ToString(Inv), "1", (skno >> 8).ToString(Inv), (skno & 0xFF).ToString(Inv) });
					return 0;
				}
				case 19:   // Gp: parameter
				{
					int option = int.Parse(f[0], Inv);
					answer.Add(parameters.ContainsKey(option) ? parameters[option] : "0");
					return 0;
				}
				case 18:   // Pr: set parameter
					parameters[int.Parse(f[0], Inv)] = f[1];
					return 0;
				case 17:   // Re: extended error codes (SD card, FM, SKNO)
					answer.AddRange(new[] { "0", "0", lastSkno.ToString(Inv) });
					return 0;
				case 24:   // Vr: check sum, version
					answer.AddRange(new[] { "5a3c19e0", "1.07" });
					return 0;
				case 30:   // Ic: service information
					answer.Add(f.Count > 0 && f[0] == "0" ? "SN:PRV01000123" : "PRIVIVIA-01");
					return 0;
				case 62:   // Ns: open the work day
					if (dayOpen)
						return 9;
					dayOpen = true;
					Print("СМЕНА ОТКРЫТА");
					return 0;
				case 1:    // Fs: begin a receipt
				{
					if (!dayOpen)
						return 8;
					if (receiptOpen || notFiscalOpen)
						return 7;
					receiptType = int.Parse(f[0], Inv);
					if (receiptType > 4)
						return 4;
					receiptOpen = true;
					items.Clear();
					receiptLines.Clear();
					receiptDiscount = 0m;
					Print(Titles[receiptType]);
					return 0;
				}
				case 2:    // Fo: an item (tax + 8: its cancel)
				{
					if (!receiptOpen)
						return 6;
					int tax = int.Parse(f[3], Inv);
					Item item = new Item { Name = f[0], Qty = Dec(f[1]), Price = Dec(f[2]), Tax = tax % 8, Barcode = f[5] };
					item.Sum = Math.Round(item.Qty * item.Price, 2, MidpointRounding.AwayFromZero);
					if (tax >= 8)
					{
						Item found = items.FirstOrDefault(i => i.Name == item.Name && i.Barcode == item.Barcode && i.Qty == item.Qty);
						if (found == null)
							return 4;
						items.Remove(found);
						Add(34, item.Sum);
						Add(35, 1);
						Print("СТОРНО " + item.Name + " " + Money(item.Sum));
					}
					else
					{
						items.Add(item);
						Print(item.Name + " " + item.Qty.ToString("0.###", Inv) + " x " + Money(item.Price) + " = " + Money(item.Sum));
					}
					return 0;
				}
				case 5:    // Di: discount or markup (0/1 receipt, 2/3 item)
				{
					if (!receiptOpen || items.Count == 0)
						return 6;
					decimal sum = Dec(f[0]);
					int kind = int.Parse(f[1], Inv);
					decimal signed = kind == 1 || kind == 3 ? -sum : sum;
					if (signed > Total)
						return 37;
					if (kind >= 2)
						items[items.Count - 1].Sum -= signed;
					else
						receiptDiscount += signed;
					Add(signed > 0 ? (kind >= 2 ? 31 : 30) : (kind >= 2 ? 33 : 32), Math.Abs(signed));
					Print((signed > 0 ? "СКИДКА " : "НАДБАВКА ") + f[2] + " " + Money(Math.Abs(signed)));
					return 0;
				}
				case 12:   // Nt: text line
					if (f.Count == 0 || f[0].Length > int.Parse(parameters[26], Inv))
						return 40;
					if (!receiptOpen)
						notFiscalOpen = true;
					Print(f[0]);
					return 0;
				case 15:   // Nf: end of a non-fiscal document
					notFiscalOpen = false;
					receiptLines.Clear();
					return 0;
				case 3:    // Ff: payments (text, sum, type) ...
				case 63:   // Ff2: payments in currencies (text, sum, change, currency, type) ...
				{
					if (!receiptOpen)
						return 6;
					if (items.Count == 0)
						return 15;
					int width = command == 3 ? 3 : 5;
					decimal paid = 0m, cash = 0m;
					for (int i = 0; i + width <= f.Count; i += width)
					{
						decimal sum = Dec(f[i + 1]);
						int type = int.Parse(f[i + width - 1], Inv);
						if (type > 6 || type == 4)
							return 36;
						paid += sum;
						if (type == 0)
							cash += sum;
						else
							Add(type == 1 ? 20 : type == 2 ? 21 : type == 3 ? 22 : type == 5 ? 54 : 55, receiptType == 1 ? -sum : sum);
					}
					decimal total = Total;
					if (paid < total)
						return 12;
					decimal change = paid - total;
					if (change > cash)
						return 12;
					if (receiptType == 1 && Counter(29) < total)
						return 11;
					CloseReceipt(total, cash - change, change);
					return 0;
				}
				case 4:    // Fc: cancel the open receipt, answers its sum
				{
					if (!receiptOpen)
						return 6;
					decimal total = Total;
					Print("*** ОТМЕНА ЧЕКА ***");
					Add(39, total);
					Add(40, 1);
					receiptOpen = false;
					items.Clear();
					answer.Add(Money(total));
					return 0;
				}
				case 29:   // Fk: number of the last receipt
					answer.Add(receiptNumber.ToString(Inv));
					return 0;
				case 23:   // Td: SKNO data (16: UID of the last receipt)
					if (f.Count > 0 && f[0] == "16")
					{
						answer.Add(lastUid);
						return 0;
					}
					return 1;
				case 65:   // Td2: service data; the time since power-on (17) is not kept
					return 1;
				case 39:   // Ss: data of the last receipt
					answer.Add(zNumber.ToString(Inv));
					answer.Add(receiptNumber.ToString(Inv));
					answer.Add(Money(lastSum));
					answer.AddRange(lastTaxes.Select(Money));
					return 0;
				case 20:   // Gt: a counter of the day
				{
					int code = int.Parse(f[0], Inv);
					answer.Add(code == 1 ? zNumber.ToString(Inv) : Money(Counter(code)));
					return 0;
				}
				case 14:   // No: paid in (82) / paid out (80) in the base currency
				{
					if (!dayOpen)
						return 8;
					int kind = int.Parse(f[0], Inv);
					decimal sum = Math.Abs(Dec(f[1]));
					bool paidIn = kind == 0x52 || kind == 0x46 || kind == 0x53 || kind == 0x56 || kind == 0x59 || kind == 0x44 || (kind >= 0x31 && kind <= 0x34);
					if (!paidIn && Counter(29) < sum)
						return 11;
					Add(paidIn ? 23 : 26, sum);
					Add(paidIn ? 24 : 27, 1);
					Add(29, paidIn ? sum : -sum);
					Print((paidIn ? "СЛУЖЕБНОЕ ВНЕСЕНИЕ " : "СЛУЖЕБНАЯ ВЫДАЧА ") + Money(sum));
					return 0;
				}
				case 16:   // Nr: X report
					if (!dayOpen)
						return 8;
					Report("X-ОТЧЕТ");
					return 0;
				case 7:    // Fr: Z report, closes the day
					if (!dayOpen)
						return 8;
					if (receiptOpen)
						return 7;
					Report("Z-ОТЧЕТ №" + (zNumber + 1));
					zNumber++;
					dayOpen = false;
					decimal drawer = Counter(29);
					counters.Clear();
					counters[29] = drawer;
					return 0;
				case 22:   // Od: open the drawer
					Add(36, 1);
					return 0;
				case 34:   // Eс: ESC/POS as hex digits
				case 42:   // Pa: authorization
				case 41:   // Bi: payment operation text
				case 13:   // Nd: display
				case 21:   // Dt: date and time on the display
				case 58:   // Cs: extra counter
					return 0;
				default:
					return 1;
			}
		}

		private void CloseReceipt(decimal total, decimal cash, decimal change)
		{
			bool refund = receiptType == 1;
			receiptNumber++;
			lastUid = "B" + (100000000000 + receiptNumber * 7919L).ToString(Inv) + "9";
			lastSum = total;
			lastTaxes = new decimal[6];
			foreach (Item item in items)
				lastTaxes[item.Tax] += item.Sum;
			if (receiptType <= 2)
			{
				Add(refund ? 63 : 5, total);
				Add(refund ? 64 : 2, 1);
				Add(19, refund ? -cash : cash);
				Add(29, refund ? -cash : cash);
				Add(62, change);
			}
			Add(4, 1);
			Print("ИТОГО " + Money(total));
			if (change > 0)
				Print("СДАЧА " + Money(change));
			Print("@ " + DateTime.Now.ToString("dd.MM.yyyy HH:mm", Inv) + " #" + receiptNumber.ToString(Inv));
			Print("Уникальный ИД " + lastUid);
			journal[receiptNumber] = new List<string>(receiptLines);
			receiptOpen = false;
			items.Clear();
			Output?.Invoke("RECEIPT " + receiptNumber + " " + Money(total) + " " + lastUid);
		}

		private void Report(string title)
		{
			pty.Write(new[] { SYN });
			Print(title);
			Print("ПРОДАЖИ " + Money(Counter(5)) + " ЧЕКОВ " + Counter(2).ToString("0", Inv));
			Print("ВОЗВРАТЫ " + Money(Counter(63)));
			Print("НАЛИЧНЫЕ " + Money(Counter(19)));
			Print("В КАССЕ " + Money(Counter(29)));
		}

		#endregion
	}
}
