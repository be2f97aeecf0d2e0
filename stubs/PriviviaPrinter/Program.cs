// Stand-in for the Privivia-01 fiscal printer with SKNO (112's Privivia01Manager) on a serial port.
//
//   mono bin/PriviviaPrinter.exe        prints "PORT /dev/pts/N": connect the manager to that path
//                                       (the process that opens it runs with stubs/PtyShim preloaded)
//
// Frames: STX, command (two decimal digits), FS, data fields each ended by FS, LRC (two hex digits: XOR of
// everything after STX), ETX. It answers ACK, then STX, command, FS, error (two decimal digits), FS, data, LRC, ETX;
// NAK for a frame with a bad LRC; SYN while it prints a report. The journal (command 45) goes line by line, each
// line "text CR LF LRC", the next after the manager's ACK. It keeps the work day, the open receipt, its payments,
// the receipt and Z numbers and the day's counters, and prints what it registers:
//   LINE text   a printed line          RECEIPT n sum uid   a closed receipt
// Standard input, one a line:
//   error N [SKNO]   the next command fails with error N (32: an SKNO error with its code SKNO)
//   quit
using System;
using System.Globalization;

namespace PriviviaPrinter
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (PriviviaDevice device = new PriviviaDevice())
			{
				device.Output = Console.WriteLine;
				Console.WriteLine("PORT " + device.PortName);
				string line;
				while ((line = Console.ReadLine()) != null && line != "quit")
				{
					string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length >= 2 && parts[0] == "error")
					{
						device.FailNext(int.Parse(parts[1], CultureInfo.InvariantCulture), parts.Length > 2 ? int.Parse(parts[2], CultureInfo.InvariantCulture) : 0);
						Console.WriteLine("OK");
					}
					else if (line.Length > 0)
						Console.WriteLine("ERROR " + line);
				}
			}
		}
	}
}
