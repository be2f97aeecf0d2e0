// Stand-in for the remote-admin web service of the till (028 ECCWebService sends to it): an HTTP/1.x server on
// 127.0.0.1 that takes "POST /CashDeskEvent" with a JSON body { "Code": n, "Parameters": { ... } }, answers 200 and
// prints "EVENT <code> <parameters>" for each event; any other request gets 404.
//
//   mono bin/RemoteAdminStandIn.exe [PORT]      (0 or none: a free port, printed)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace RemoteAdmin
{
	public sealed class RemoteAdminService : IDisposable
	{
		private readonly TcpListener listener;
		private readonly List<JObject> events = new List<JObject>();

		/// <summary>An event received: its code and parameters.</summary>
		public event Action<int, JObject> Received;

		public RemoteAdminService(int port)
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

		/// <summary>The events received so far (bodies as sent).</summary>
		public JObject[] Events
		{
			get { lock (events) { return events.ToArray(); } }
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
					string requestLine = ReadLine(stream);
					int length = 0;
					string line;
					while (!string.IsNullOrEmpty(line = ReadLine(stream)))
					{
						int colon = line.IndexOf(':');
						if (colon > 0 && line.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
						{
							length = int.Parse(line.Substring(colon + 1).Trim());
						}
					}
					// The body is read only as far as a Content-Length header gives, so a request
					// sent with chunked transfer coding is read as empty and answered 400. An
					// HTTP/1.1 server must accept chunked bodies.
					byte[] body = new byte[length];
					int read = 0;
					while (read < length)
					{
						int n = stream.Read(body, read, length - read);
						if (n <= 0) break;
						read += n;
					}
					string[] parts = (requestLine ?? "").Split(' ');
					if (parts.Length < 2 || parts[0] != "POST" || parts[1].TrimEnd('/') != "/CashDeskEvent")
					{
						Answer(stream, "404 Not Found");
						return;
					}
					JObject ev;
					try
					{
						ev = JObject.Parse(Encoding.UTF8.GetString(body, 0, read));
					}
					catch (Exception)
					{
						Answer(stream, "400 Bad Request");
						return;
					}
					lock (events)
					{
						events.Add(ev);
					}
					int code = (int)ev["Code"];
					JObject parameters = ev["Parameters"] as JObject ?? new JObject();
					Console.WriteLine("EVENT {0} {1}", code, parameters.ToString(Newtonsoft.Json.Formatting.None));
					Answer(stream, "200 OK");
					Action<int, JObject> handler = Received;
					if (handler != null)
					{
						handler(code, parameters);
					}
				}
				catch (IOException)
				{
				}
			}
		}

		private static void Answer(Stream stream, string status)
		{
			byte[] data = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
			stream.Write(data, 0, data.Length);
		}

		private static string ReadLine(Stream stream)
		{
			StringBuilder sb = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) >= 0)
			{
				if (b == '\n') return sb.ToString().TrimEnd('\r');
				sb.Append((char)b);
			}
			return sb.Length > 0 ? sb.ToString() : null;
		}

		public void Dispose()
		{
			listener.Stop();
		}

		public static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 0;
			using (RemoteAdminService service = new RemoteAdminService(port))
			{
				Console.WriteLine("Remote admin stand-in on 127.0.0.1:{0} (Enter to stop)", service.Port);
				if (Console.ReadLine() == null)
				{
					Thread.Sleep(Timeout.Infinite);
				}
			}
		}
	}
}
