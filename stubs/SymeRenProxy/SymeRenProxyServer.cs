// Stand-in for the SymeRen loyalty proxy (015 SymeRen Messager). On 127.0.0.1, one message a connection, ASCII, fields
// split by '|', ended by the character 6:
//   "RequestOnClient|<card>|<store>|<terminal>|\x06" -> "Succsess|<selected XML>|\x06" with the coupons given to the card,
//                                                       "NoClient||\x06" for a card it doesn't know;
//   "ResponseOnClient|<card>|<redeem XML>|\x06"       -> recorded and printed as "REDEEM <card> <xml>".
//
//   mono bin/SymeRenProxy.exe [PORT]      (0 or none: a free port, printed)
//   then type: client CARD TYPE:BARCODE:VALUE:COUNT ...   (VALUE in kopecks; no coupons: a client without coupons)
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;

namespace SymeRenProxy
{
	public sealed class SymeRenProxyServer : IDisposable
	{
		public const char EndSymbol = (char)6;

		public class Coupon
		{
			public int Type;
			public string BarCode;
			public int Value;
			public int Count;
		}

		private readonly TcpListener listener;
		private readonly Dictionary<string, List<Coupon>> clients = new Dictionary<string, List<Coupon>>();
		private readonly List<KeyValuePair<string, string>> redeems = new List<KeyValuePair<string, string>>();

		public SymeRenProxyServer(int port)
		{
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Thread thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>Gives the card its coupons (replacing earlier ones).</summary>
		public void SetClient(string card, params Coupon[] coupons)
		{
			lock (clients)
			{
				clients[card] = new List<Coupon>(coupons);
			}
		}

		/// <summary>The redeem messages received: card and XML.</summary>
		public KeyValuePair<string, string>[] Redeems
		{
			get { lock (redeems) { return redeems.ToArray(); } }
		}

		private void Accept()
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
				ThreadPool.QueueUserWorkItem(delegate { Serve(client); });
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					StringBuilder text = new StringBuilder();
					byte[] buffer = new byte[1024];
					while (text.ToString().IndexOf(EndSymbol) < 0)
					{
						int n = stream.Read(buffer, 0, buffer.Length);
						if (n <= 0) break;
						text.Append(Encoding.ASCII.GetString(buffer, 0, n));
					}
					string[] fields = text.ToString().Split('|');
					if (fields.Length < 3)
					{
						return;
					}
					if (fields[0] == "RequestOnClient")
					{
						string answer = Answer(fields[1]);
						byte[] data = Encoding.ASCII.GetBytes(answer);
						stream.Write(data, 0, data.Length);
						Console.WriteLine("REQUEST {0} store {1} terminal {2}", fields[1], fields.Length > 2 ? fields[2] : "", fields.Length > 3 ? fields[3] : "");
					}
					else if (fields[0] == "ResponseOnClient")
					{
						lock (redeems)
						{
							redeems.Add(new KeyValuePair<string, string>(fields[1], fields[2]));
						}
						Console.WriteLine("REDEEM {0} {1}", fields[1], fields[2].Replace("\r", "").Replace("\n", ""));
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("ERROR " + ex.Message);
				}
			}
		}

		private string Answer(string card)
		{
			List<Coupon> coupons;
			lock (clients)
			{
				if (!clients.TryGetValue(card, out coupons))
				{
					return "NoClient||" + EndSymbol;
				}
				coupons = new List<Coupon>(coupons);
			}
			StringBuilder xml = new StringBuilder();
			xml.Append("<?xml version=\"1.0\"?><selected><customerCardNumber>").Append(SecurityElement.Escape(card)).Append("</customerCardNumber><coupons>");
			foreach (Coupon c in coupons)
			{
				xml.AppendFormat("<coupon><type>{0}</type><barCode>{1}</barCode><value>{2}</value><count>{3}</count></coupon>",
					c.Type, SecurityElement.Escape(c.BarCode), c.Value, c.Count);
			}
			xml.Append("</coupons></selected>");
			return "Succsess|" + xml + "|" + EndSymbol;
		}

		public void Dispose()
		{
			listener.Stop();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			using (SymeRenProxyServer server = new SymeRenProxyServer(port))
			{
				Console.WriteLine("SymeRen proxy stand-in on 127.0.0.1:{0}", server.Port);
				string line;
				while ((line = Console.ReadLine()) != null)
				{
					string[] words = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (words.Length >= 2 && words[0] == "client")
					{
						List<Coupon> coupons = new List<Coupon>();
						for (int i = 2; i < words.Length; i++)
						{
							string[] p = words[i].Split(':');
							coupons.Add(new Coupon { Type = int.Parse(p[0]), BarCode = p[1], Value = int.Parse(p[2]), Count = int.Parse(p[3]) });
						}
						server.SetClient(words[1], coupons.ToArray());
						Console.WriteLine("client {0}: {1} coupon(s)", words[1], coupons.Count);
					}
					else if (words.Length > 0)
					{
						Console.WriteLine("client CARD TYPE:BARCODE:VALUE:COUNT ...");
					}
				}
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
