using System;
using System.Globalization;
using System.Threading;

namespace ScaleStandIn
{
	/// <summary>
	/// Stand-in for a scale that a scale driver talks to. Usage:
	///   mono ScaleStandIn.exe PROTOCOL [GRAMS] [--tcp PORT | --serial]
	/// PROTOCOL: dibal (Dibal KS-400), tiger (Tiger GE), datalogic (Datalogic), mas (MAS MS-10),
	/// massak (Massa-K, barcode-input mode), massak15 (Massa-K MK-15.2), vpm (Massa-K VPM label scale).
	/// A serial scale prints the pseudo-terminal to open as its port (drivers need the pty stand-in
	/// preloaded: LD_PRELOAD=stubs/PtyShim/bin/libptyshim.so); vpm listens on 127.0.0.1:PORT (TCP, and UDP
	/// for the relay poll; PORT 0 or none: a free one) and prints it, or with --serial takes a pty too.
	/// Then each line on stdin: a number sets the weight in grams; "sale ARTICLE GRAMS" adds a sale to
	/// the VPM scale's totals.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 1)
			{
				Console.Error.WriteLine("usage: ScaleStandIn.exe " + String.Join("|", ScaleProtocol.Names) + " [GRAMS] [--tcp PORT | --serial]");
				return 2;
			}
			ScaleProtocol protocol;
			int tcpPort = -1;
			bool serial = false;
			try
			{
				protocol = ScaleProtocol.Create(args[0]);
				for (int i = 1; i < args.Length; i++)
				{
					if (args[i] == "--tcp" && i + 1 < args.Length)
						tcpPort = Int32.Parse(args[++i], CultureInfo.InvariantCulture);
					else if (args[i] == "--serial")
						serial = true;
					else
						protocol.Weight = Int32.Parse(args[i], CultureInfo.InvariantCulture);
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine(ex.Message);
				return 2;
			}
			if (protocol is MassaKVpmProtocol && tcpPort < 0 && !serial) tcpPort = 0;

			MassaKVpmProtocol vpm = protocol as MassaKVpmProtocol;
			if (vpm != null) vpm.Message += delegate(string text) { Console.WriteLine(text); };

			using (StandIn standIn = tcpPort >= 0 ? StandIn.Network(protocol, tcpPort) : StandIn.Serial(protocol))
			{
				standIn.Polled += delegate(System.Net.IPEndPoint from) { Console.WriteLine("poll from " + from); };
				Console.WriteLine(standIn.PortName != null ? standIn.PortName : "127.0.0.1:" + standIn.TcpPort);
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
					int grams, article;
					if (words.Length == 1 && Int32.TryParse(words[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out grams))
					{
						protocol.Weight = grams;
						Console.WriteLine("weight " + grams + " g");
					}
					else if (words.Length == 3 && words[0] == "sale" && vpm != null
						&& Int32.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out article)
						&& Int32.TryParse(words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out grams))
					{
						vpm.AddSale(article, grams);
						Console.WriteLine("sale " + article + " " + grams + " g");
					}
					else if (words.Length > 0)
					{
						Console.Error.WriteLine("a weight in grams" + (vpm != null ? ", or sale ARTICLE GRAMS" : ""));
					}
				}
				// stdin closed: serve until stopped
				Thread.Sleep(Timeout.Infinite);
			}
			return 0;
		}
	}
}
