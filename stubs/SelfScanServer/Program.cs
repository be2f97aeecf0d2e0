// Stand-in for the self-scanning server (the MSE transaction service 147 talks to).
//
//   mono bin/SelfScanServer.exe [PORT] [API-KEY]       (127.0.0.1, port 8080 and key "key" unless told)
//
// POST /WebService/service.do/msetransaction/ takes a gzip XML request (Claim, Finalize or Release MSETransaction)
// and answers gzip XML. A request whose x-xsd-api-key header is another key is refused (HTTP 403).
// Standard input, one a line:
//   basket ID CODE QTY PRICE [RAW]   adds a line to the basket waiting for workstation ID (CODE: pack id, or
//                                    "packid:type" with type U, P, W or WE; RAW: the scanned barcode)
//   quit
// A Claim of a workstation hands its waiting basket out once, as a transaction; Finalize (paid) or Release
// (cancelled) then closes that transaction. Each is reported: CLAIM ID TXN, FINALIZE ID TXN, RELEASE ID TXN.
using System;
using System.Globalization;
using System.Net;

namespace SelfScanServer
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
			using (MseServer server = new MseServer(IPAddress.Loopback, port, args.Length > 1 ? args[1] : "key"))
			{
				server.Output = Console.WriteLine;
				Console.WriteLine("LISTEN 127.0.0.1:" + server.Port);
				string line;
				while ((line = Console.ReadLine()) != null && line != "quit")
				{
					string[] p = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (p.Length >= 5 && p[0] == "basket")
					{
						server.AddLine(p[1], p[2], decimal.Parse(p[3], CultureInfo.InvariantCulture), decimal.Parse(p[4], CultureInfo.InvariantCulture), p.Length > 5 ? p[5] : null);
						Console.WriteLine("OK");
					}
					else if (line.Length > 0)
						Console.WriteLine("ERROR " + line);
				}
			}
		}
	}
}
