// Stand-in for the previous-purchases service of 015's MilkDelivery/FenneLin discounts (OnlineReceipItemHelper), HTTP
// on 127.0.0.1 under /18BC649B-5C23-4cac-BF2A-096F1AAAE206/:
//   GET GetArticles?ClientId=N  -> <Result><ResultQuery><GroupId>g</GroupId><Qty>q</Qty></ResultQuery>...</Result>,
//                                  one row a goods group the client bought (given purchases plus the receipts taken);
//   GET AddReceipt?Unc=&SalesTime=&SalesType=&ClientId=&CashDeskId=&FRecNum=&Articles=grp,pack,qty|...
//                               -> adds the quantities to the client's groups, prints "RECEIPT <query>", <result>1</result>.
//
//   mono bin/MilkDeliveryServer.exe [PORT]     (0 or none: a free port, printed; the till's OLEStorage is 127.0.0.1:PORT)
//   then type: purchase CLIENT GROUP QTY        (the client bought QTY of the group before)
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;

namespace MilkDeliveryServer
{
	public sealed class MilkDeliveryService : IDisposable
	{
		public const string ServiceId = "18BC649B-5C23-4cac-BF2A-096F1AAAE206";

		private readonly HttpListener listener = new HttpListener();
		private readonly Dictionary<string, SortedDictionary<int, int>> purchases = new Dictionary<string, SortedDictionary<int, int>>();
		private readonly List<NameValueCollection> receipts = new List<NameValueCollection>();
		private readonly List<string> requestedClients = new List<string>();

		public MilkDeliveryService(int port)
		{
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Thread thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port { get; private set; }

		/// <summary>The client bought qty of the group before.</summary>
		public void AddPurchase(string clientId, int groupId, int qty)
		{
			lock (purchases)
			{
				SortedDictionary<int, int> groups;
				if (!purchases.TryGetValue(clientId, out groups))
				{
					purchases[clientId] = groups = new SortedDictionary<int, int>();
				}
				int old;
				groups.TryGetValue(groupId, out old);
				groups[groupId] = old + qty;
			}
		}

		/// <summary>The receipts taken (their query parameters).</summary>
		public NameValueCollection[] Receipts
		{
			get { lock (receipts) { return receipts.ToArray(); } }
		}

		/// <summary>The clients whose purchases were asked, in order.</summary>
		public string[] RequestedClients
		{
			get { lock (requestedClients) { return requestedClients.ToArray(); } }
		}

		private void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Answer(context);
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine("ERROR " + ex.Message);
					context.Response.StatusCode = 500;
					context.Response.Close();
				}
			}
		}

		private void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath.Trim('/');
			// the plug-in puts its values into the address unencoded ("|" between articles)
			NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
			string body;
			if (path.Equals(ServiceId + "/GetArticles", StringComparison.OrdinalIgnoreCase))
			{
				string clientId = query["ClientId"] ?? string.Empty;
				lock (requestedClients)
				{
					requestedClients.Add(clientId);
				}
				StringBuilder sb = new StringBuilder("<Result>");
				lock (purchases)
				{
					SortedDictionary<int, int> groups;
					if (purchases.TryGetValue(clientId, out groups))
					{
						foreach (KeyValuePair<int, int> group in groups)
						{
							sb.Append("<ResultQuery><GroupId>").Append(group.Key).Append("</GroupId><Qty>").Append(group.Value).Append("</Qty></ResultQuery>");
						}
					}
				}
				body = sb.Append("</Result>").ToString();
			}
			else if (path.Equals(ServiceId + "/AddReceipt", StringComparison.OrdinalIgnoreCase))
			{
				string clientId = query["ClientId"] ?? string.Empty;
				foreach (string article in (query["Articles"] ?? string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] fields = article.Split(',');
					AddPurchase(clientId, int.Parse(fields[0]), int.Parse(fields[2]));
				}
				lock (receipts)
				{
					receipts.Add(query);
				}
				Console.WriteLine("RECEIPT " + context.Request.Url.Query);
				body = "<Result><result>1</result></Result>";
			}
			else
			{
				context.Response.StatusCode = 404;
				context.Response.Close();
				return;
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			context.Response.ContentType = "text/xml; charset=utf-8";
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}

		public void Dispose()
		{
			listener.Close();
		}

		public static void Main(string[] args)
		{
			MilkDeliveryService service = new MilkDeliveryService(args.Length > 0 ? int.Parse(args[0]) : 0);
			Console.WriteLine("PORT " + service.Port);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length == 4 && parts[0] == "purchase")
				{
					service.AddPurchase(parts[1], int.Parse(parts[2]), int.Parse(parts[3]));
				}
				else if (parts.Length > 0)
				{
					Console.WriteLine("? purchase CLIENT GROUP QTY");
				}
			}
		}
	}
}
