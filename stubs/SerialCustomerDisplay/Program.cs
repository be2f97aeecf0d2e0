using System;
using System.Collections.Generic;
using System.Text;

namespace StandIns
{
	/// <summary>
	/// Stands in for a serial customer display (two or four rows of 20 characters, ABS/IBM command
	/// set, DP500 PAVO QR command), as 003 BradaTix's CustomerDisplay drives it.
	/// Usage: mono SerialCustomerDisplay.exe [code page, default cp866] [row length, default 20]
	/// Prints "PORT /dev/pts/N" (open the driver on that path), then what the display shows:
	///   CLEAR              - the screen was cleared (FF)
	///   ROW n text         - row n was filled with text, decoded in the given code page
	///   QR text            - a QR code was shown (DP500 PAVO)
	/// Ends on an empty line or end of standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Encoding encoding = Encoding.GetEncoding(args.Length > 0 ? args[0] : "cp866");
			int rowLength = args.Length > 1 ? int.Parse(args[1]) : 20;
			using (PseudoTerminal pty = new PseudoTerminal())
			{
				Console.WriteLine("PORT " + pty.Path);
				Display display = new Display(encoding, rowLength);
				System.Threading.Thread reader = new System.Threading.Thread(delegate()
				{
					while (true)
						foreach (byte b in pty.Read())
							display.Add(b);
				});
				reader.IsBackground = true;
				reader.Start();
				string line;
				while ((line = Console.ReadLine()) != null && line.Length > 0)
				{
				}
			}
		}
	}

	internal class Display
	{
		private readonly Encoding encoding;
		private readonly int rowLength;
		private readonly List<byte> row = new List<byte>();
		private int rowNumber = 1;
		private int skip;
		private List<byte> qr;
		private readonly List<byte> command = new List<byte>();

		public Display(Encoding encoding, int rowLength)
		{
			this.encoding = encoding;
			this.rowLength = rowLength;
		}

		public void Add(byte b)
		{
			if (qr != null)
			{
				if (b == 0)
				{
					Console.WriteLine("QR " + encoding.GetString(qr.ToArray()));
					qr = null;
				}
				else
					qr.Add(b);
				return;
			}
			if (skip > 0)
			{
				skip--;
				return;
			}
			if (command.Count > 0 || b == 0x02)
			{
				// 02 07 1D 02 01 <data> 00: QR code
				command.Add(b);
				byte[] qrCommand = { 0x02, 0x07, 0x1D, 0x02, 0x01 };
				if (command[command.Count - 1] != qrCommand[command.Count - 1])
					command.Clear();
				else if (command.Count == qrCommand.Length)
				{
					command.Clear();
					qr = new List<byte>();
				}
				return;
			}
			switch (b)
			{
				case 0x1B:          // ESC x: one command byte follows (ESC @ - reset)
					skip = 1;
					return;
				case 0x0C:          // FF: clear, cursor home
					row.Clear();
					rowNumber = 1;
					Console.WriteLine("CLEAR");
					return;
				case 0x0B:          // VT: cursor home
					row.Clear();
					rowNumber = 1;
					return;
			}
			if (b < 0x20)
				return;             // other control bytes (IBM set-up) change nothing shown
			row.Add(b);
			if (row.Count == rowLength)
			{
				Console.WriteLine("ROW " + rowNumber.ToString() + " " + encoding.GetString(row.ToArray()));
				row.Clear();
				rowNumber++;
			}
		}
	}
}
