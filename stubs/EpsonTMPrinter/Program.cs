using System;
using System.Collections.Generic;
using System.Text;

namespace StandIns
{
	/// <summary>
	/// Stands in for an Epson TM receipt printer (ESC/POS command set) on a serial port.
	/// Usage: mono EpsonTMPrinter.exe - prints "PORT /dev/pts/N" (open the driver on that path), then
	/// what the printer does:
	///   INIT                 - ESC @
	///   LINE text            - a line printed by LF, decoded in the code page chosen by ESC t
	///                          (17 - cp866, other values - windows-1252)
	///   BARCODE data         - GS k
	///   IMAGE n bytes        - ESC * or GS v 0
	///   CUT                  - GS V
	///   DRAWER               - ESC p
	///   STATUS n = 0xXX      - its answer to the status request DLE EOT n
	/// Standard input sets the status bytes it answers with, one a line:
	///   status N 0xXX        - byte for DLE EOT N (1 printer, 2 offline, 3 error, 4 paper sensor);
	///                          e.g. "status 2 0x32" reports paper end, "status 2 0x16" an open cover.
	/// Until set, every status byte is 0x12 (the bits an Epson always sets; no error).
	/// Ends on an empty line or end of standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (PseudoTerminal pty = new PseudoTerminal())
			{
				Printer printer = new Printer(pty);
				Console.WriteLine("PORT " + pty.Path);
				System.Threading.Thread reader = new System.Threading.Thread(delegate()
				{
					while (true)
						foreach (byte b in pty.Read())
							printer.Add(b);
				});
				reader.IsBackground = true;
				reader.Start();
				string line;
				while ((line = Console.ReadLine()) != null && line.Length > 0)
				{
					string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 3 && parts[0] == "status")
					{
						printer.SetStatus(int.Parse(parts[1]), Convert.ToByte(parts[2], parts[2].StartsWith("0x") ? 16 : 10));
						Console.WriteLine("OK");
					}
					else
						Console.WriteLine("ERROR " + line);
				}
			}
		}
	}

	internal class Printer
	{
		private readonly PseudoTerminal pty;
		private readonly byte[] status = { 0x12, 0x12, 0x12, 0x12, 0x12 };
		private readonly List<byte> text = new List<byte>();
		private readonly List<byte> command = new List<byte>();
		private Encoding encoding = Encoding.GetEncoding(866);

		public Printer(PseudoTerminal pty)
		{
			this.pty = pty;
		}

		public void SetStatus(int n, byte value)
		{
			lock (status)
				status[n] = value;
		}

		public void Add(byte b)
		{
			if (command.Count > 0)
			{
				command.Add(b);
				if (Complete(command))
					command.Clear();
				return;
			}
			switch (b)
			{
				case 0x1B:
				case 0x1D:
				case 0x10:
					command.Add(b);
					return;
				case 0x0A:
					Console.WriteLine("LINE " + encoding.GetString(text.ToArray()));
					text.Clear();
					return;
				case 0x0C:
				case 0x0D:
					return;
			}
			text.Add(b);
		}

		/// <summary>
		/// Carries out the command once all its bytes are in; false - more bytes to come.
		/// </summary>
		private bool Complete(List<byte> c)
		{
			if (c.Count < 2)
				return false;
			byte prefix = c[0], name = c[1];
			if (prefix == 0x10 && name == 0x04)                     // DLE EOT n
			{
				if (c.Count < 3)
					return false;
				byte answer;
				lock (status)
					answer = c[2] < status.Length ? status[c[2]] : (byte)0x12;
				pty.Write(new byte[] { answer });
				Console.WriteLine("STATUS " + c[2].ToString() + " = 0x" + answer.ToString("X2"));
				return true;
			}
			if (prefix == 0x10)
				return true;
			if (prefix == 0x1B)
			{
				switch ((char)name)
				{
					case '@':
						Console.WriteLine("INIT");
						text.Clear();
						encoding = Encoding.GetEncoding(866);
						return true;
					case 't':                                   // ESC t n: code page
						if (c.Count < 3)
							return false;
						encoding = Encoding.GetEncoding(c[2] == 17 ? 866 : 1252);
						return true;
					case 'p':                                   // ESC p m t1 t2: drawer
						if (c.Count < 5)
							return false;
						Console.WriteLine("DRAWER");
						return true;
					case 'q':                                   // ESC q 0 0 0: release paper
						return c.Count >= 5;
					case 'c':                                   // ESC c x n
						return c.Count >= 4;
					case '*':                                   // ESC * m nL nH d1..dk
						if (c.Count < 5)
							return false;
						int columns = c[3] + c[4] * 256;
						int size = c[2] >= 32 ? columns * 3 : columns;
						if (c.Count < 5 + size)
							return false;
						Console.WriteLine("IMAGE " + size.ToString() + " bytes");
						return true;
					default:                                    // ESC ! n, ESC r n, ESC a n, ESC J n, ESC U n, ESC F n ...
						return c.Count >= 3;
				}
			}
			// GS
			switch ((char)name)
			{
				case 'V':                                       // GS V m
					if (c.Count < 3)
						return false;
					Console.WriteLine("CUT");
					return true;
				case 'k':                                       // GS k m n d1..dn (m >= 65)
					if (c.Count < 4)
						return false;
					if (c.Count < 4 + c[3])
						return false;
					// code set selection {A/{B/{C precedes the data
					string data = Encoding.ASCII.GetString(c.ToArray(), 4, c[3]);
					if (data.StartsWith("{"))
						data = data.Substring(2);
					Console.WriteLine("BARCODE " + data);
					return true;
				case 'v':                                       // GS v 0 m xL xH yL yH d1..dk
					if (c.Count < 8)
						return false;
					int bytes = (c[4] + c[5] * 256) * (c[6] + c[7] * 256);
					if (c.Count < 8 + bytes)
						return false;
					Console.WriteLine("IMAGE " + bytes.ToString() + " bytes");
					return true;
				default:                                        // GS h n, GS w n, GS f n ...
					return c.Count >= 3;
			}
		}
	}
}
