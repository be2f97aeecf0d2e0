// Stand-in for the software cash register's tsrv service (the SKO module the 062/063 clients talk to over HTTP).
//
//   mono bin/TsrvRegister.exe [PORT] [v1|v2] [SERIAL] [PIN]     (127.0.0.1, port 1828, v2, TSRV0001, 1111 unless told)
//
// POST /tsrv takes a JSON message {type, address, reply_address, headers, data}; headers.action says what to do.
// GET /printers lists its one USB receipt printer. It keeps the token, the shift, the receipts, the cash by currency
// and the restaurant orders, numbers receipts and makes the X/Z reports from them; what the clients send to the printer
// (ESC/POS) is printed as "LINE text" and "CUT". Standard input: "offline" (connections are dropped unanswered),
// "online", "quit". v1 and v2 differ only in the names of the errors it answers with.
using System;
using System.Net;

namespace TsrvRegister
{
	public static class Program
	{
		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 1828;
			bool v1 = args.Length > 1 && args[1] == "v1";
			using (TsrvServer server = new TsrvServer(IPAddress.Loopback, port, v1))
			{
				if (args.Length > 2) server.Serial = args[2];
				if (args.Length > 3) server.Pin = args[3];
				server.Output = Console.WriteLine;
				Console.WriteLine("LISTEN 127.0.0.1:" + server.Port);
				string line;
				while ((line = Console.ReadLine()) != null && line != "quit")
				{
					if (line == "offline") server.Offline = true;
					else if (line == "online") server.Offline = false;
					else if (line.Length > 0) { Console.WriteLine("ERROR " + line); continue; }
					Console.WriteLine("OK");
				}
			}
		}
	}
}
