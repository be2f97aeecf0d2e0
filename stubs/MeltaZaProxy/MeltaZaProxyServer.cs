// Stand-in for the MeltaZa loyalty proxy (015 MeltaZaMessager). On 127.0.0.1, one message a connection: a 4-byte
// big-endian length, then a CustomDiscount.MeltaZa.MessageInfo serialized by BinaryFormatter; the answer is the same
// message with IsServerConnected and Result (JSON) filled:
//   "validation"  {cuponCode,...}            -> {"result":"ok","clientID":N,"cardName",...} for a code given to client N,
//                                               {"result":"ok","clientID":0} for a code it doesn't know;
//   "codewasused" {cuponCode,clientID,total,...} and "cashback" {cuponCode,clientID,sumReduce,...}
//                                            -> recorded, printed as "CODEWASUSED <json>" / "CASHBACK <json>", {"result":"ok"}.
//
//   mono bin/MeltaZaProxy.exe [PORT]      (0 or none: a free port, printed)
//   then type: code CODE CLIENTID [NAME]  (a valid code of client CLIENTID), offline / online (the service is (un)reachable)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using CustomDiscount.MeltaZa;
using Newtonsoft.Json.Linq;

namespace MeltaZaProxy
{
	public sealed class MeltaZaProxyServer : IDisposable
	{
		private readonly TcpListener listener;
		private readonly Dictionary<string, KeyValuePair<int, string>> codes = new Dictionary<string, KeyValuePair<int, string>>();
		private readonly List<KeyValuePair<string, JObject>> received = new List<KeyValuePair<string, JObject>>();
		private volatile bool offline;

		public MeltaZaProxyServer(int port)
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

		/// <summary>A valid code of client clientId.</summary>
		public void SetCode(string code, int clientId, string clientName)
		{
			lock (codes)
			{
				codes[code] = new KeyValuePair<int, string>(clientId, clientName ?? string.Empty);
			}
		}

		/// <summary>The proxy answers, but its service can't be reached (IsServerConnected false).</summary>
		public bool Offline
		{
			get { return offline; }
			set { offline = value; }
		}

		/// <summary>The "codewasused" and "cashback" messages received: function and content.</summary>
		public KeyValuePair<string, JObject>[] Received
		{
			get { lock (received) { return received.ToArray(); } }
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
			try
			{
				using (client)
				{
					NetworkStream stream = client.GetStream();
					byte[] size = ReadExactly(stream, 4);
					int length = (size[0] << 24) | (size[1] << 16) | (size[2] << 8) | size[3];
					BinaryFormatter formatter = new BinaryFormatter();
					MessageInfo message = (MessageInfo)formatter.Deserialize(new MemoryStream(ReadExactly(stream, length)));
					message.IsServerConnected = !offline;
					message.Result = offline ? null : Answer(message.Function, JObject.Parse(message.Content ?? "{}"));

					MemoryStream ms = new MemoryStream();
					formatter.Serialize(ms, message);
					byte[] body = ms.ToArray();
					stream.Write(new byte[] { (byte)(body.Length >> 24), (byte)(body.Length >> 16), (byte)(body.Length >> 8), (byte)body.Length }, 0, 4);
					stream.Write(body, 0, body.Length);
					stream.Flush();
				}
			}
			catch (Exception ex)
			{
				Console.Error.WriteLine("ERROR " + ex.Message);
			}
		}

		private string Answer(string function, JObject content)
		{
			switch (function)
			{
				case "validation":
				{
					KeyValuePair<int, string> known;
					bool found;
					lock (codes)
					{
						found = codes.TryGetValue((string)content["cuponCode"] ?? string.Empty, out known);
					}
					JObject result = new JObject();
					result["result"] = "ok";
					result["clientID"] = found ? known.Key : 0;
					result["cardName"] = found ? known.Key.ToString() : string.Empty;
					result["clientName"] = found ? known.Value : string.Empty;
					result["birthday"] = string.Empty;
					result["email"] = string.Empty;
					result["phone"] = string.Empty;
					Console.WriteLine("VALIDATION " + content["cuponCode"] + " " + result["clientID"]);
					return result.ToString();
				}
				case "codewasused":
				case "cashback":
				{
					lock (received)
					{
						received.Add(new KeyValuePair<string, JObject>(function, content));
					}
					Console.WriteLine(function.ToUpperInvariant() + " " + content.ToString(Newtonsoft.Json.Formatting.None));
					return "{\"result\":\"ok\"}";
				}
				default:
					return "{\"result\":\"error\",\"description\":\"unknown function " + function + "\"}";
			}
		}

		private static byte[] ReadExactly(Stream stream, int length)
		{
			byte[] buffer = new byte[length];
			int total = 0;
			while (total < length)
			{
				int read = stream.Read(buffer, total, length - total);
				if (read <= 0)
				{
					throw new IOException("connection closed");
				}
				total += read;
			}
			return buffer;
		}

		public void Dispose()
		{
			listener.Stop();
		}

		public static void Main(string[] args)
		{
			MeltaZaProxyServer server = new MeltaZaProxyServer(args.Length > 0 ? int.Parse(args[0]) : 0);
			Console.WriteLine("PORT " + server.Port);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] parts = line.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
				if (parts.Length >= 3 && parts[0] == "code")
				{
					server.SetCode(parts[1], int.Parse(parts[2]), parts.Length > 3 ? parts[3] : string.Empty);
				}
				else if (parts.Length == 1 && (parts[0] == "offline" || parts[0] == "online"))
				{
					server.Offline = parts[0] == "offline";
				}
				else if (parts.Length > 0)
				{
					Console.WriteLine("? code CODE CLIENTID [NAME] | offline | online");
				}
			}
		}
	}
}
