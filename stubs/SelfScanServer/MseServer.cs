// The self-scanning server behind the stand-in's HTTP port: waiting baskets and claimed transactions by workstation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SelfScanServer
{
	public sealed class MseServer : IDisposable
	{
		private static readonly XNamespace Mse = "http://www.toshiba-eu.com/2013/service/mse";
		private readonly TcpListener listener;
		private readonly string apiKey;
		private readonly object sync = new object();
		private readonly Dictionary<string, List<XElement>> waiting = new Dictionary<string, List<XElement>>();
		private readonly Dictionary<string, string> claimed = new Dictionary<string, string>();
		private int transactions;

		/// <summary>Where it reports claims, finalizations and releases (the console in the program).</summary>
		public Action<string> Output;

		public MseServer(IPAddress address, int port, string apiKey)
		{
			this.apiKey = apiKey;
			listener = new TcpListener(address, port);
			listener.Start();
			Thread thread = new Thread(Accept);
			thread.IsBackground = true;
			thread.Start();
		}

		public int Port
		{
			get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
		}

		/// <summary>Adds a line to the basket waiting for a workstation.</summary>
		public void AddLine(string workstation, string code, decimal quantity, decimal price, string rawBarcode)
		{
			lock (sync)
			{
				if (!waiting.ContainsKey(workstation))
					waiting[workstation] = new List<XElement>();
				List<XElement> lines = waiting[workstation];
				string packId = code.Split(':')[0];
				lines.Add(new XElement(Mse + "BasketItems",
					new XElement(Mse + "Barcode", code),
					new XElement(Mse + "RawBarcode", rawBarcode ?? packId),
					new XElement(Mse + "LineNumber", lines.Count + 1),
					new XElement(Mse + "ItemStatus", "Scanned"),
					new XElement(Mse + "Description", "Товар " + packId),
					new XElement(Mse + "Voided", "false"),
					new XElement(Mse + "Amount", Math.Round(quantity * price, 2, MidpointRounding.AwayFromZero).ToString(CultureInfo.InvariantCulture)),
					new XElement(Mse + "UnitAmount", price.ToString(CultureInfo.InvariantCulture)),
					new XElement(Mse + "Count", 1),
					new XElement(Mse + "TripCount", 1),
					new XElement(Mse + "RescanCount", 0),
					new XElement(Mse + "Quantity", quantity.ToString(CultureInfo.InvariantCulture)),
					new XElement(Mse + "TaxGroupId", 1),
					new XElement(Mse + "ManualDiscountAmount", 0)));
			}
		}

		/// <summary>The transaction a workstation holds, if any.</summary>
		public string Claimed(string workstation)
		{
			lock (sync)
				return claimed.ContainsKey(workstation) ? claimed[workstation] : null;
		}

		public void Dispose()
		{
			listener.Stop();
		}

		private void Accept()
		{
			try
			{
				while (true)
				{
					TcpClient client = listener.AcceptTcpClient();
					Thread thread = new Thread(delegate() { Serve(client); });
					thread.IsBackground = true;
					thread.Start();
				}
			}
			catch (SocketException)
			{
			}
			catch (ObjectDisposedException)
			{
			}
		}

		private void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					NetworkStream stream = client.GetStream();
					string head = ReadHead(stream);
					if (head == null)
						return;
					string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
					string[] first = lines[0].Split(' ');
					int length = 0;
					string key = null;
					bool gzip = false, expect = false;
					foreach (string line in lines.Skip(1))
					{
						int colon = line.IndexOf(':');
						if (colon < 0) continue;
						string name = line.Substring(0, colon).Trim().ToLowerInvariant();
						string value = line.Substring(colon + 1).Trim();
						if (name == "content-length") length = int.Parse(value, CultureInfo.InvariantCulture);
						else if (name == "x-xsd-api-key") key = value;
						else if (name == "content-encoding") gzip = value.ToLowerInvariant() == "gzip";
						else if (name == "expect") expect = value.ToLowerInvariant() == "100-continue";
					}
					if (expect)
						Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");
					byte[] body = new byte[length];
					for (int read = 0; read < length; )
					{
						int n = stream.Read(body, read, length - read);
						if (n <= 0) return;
						read += n;
					}

					if (first[0] != "POST" || first.Length < 2 || !first[1].StartsWith("/WebService/service.do/msetransaction"))
					{
						Write(stream, "HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						return;
					}
					if (key != apiKey)
					{
						Output?.Invoke("REFUSED " + key);
						Write(stream, "HTTP/1.1 403 Forbidden\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
						return;
					}

					string xml = Encoding.UTF8.GetString(gzip ? Unzip(body) : body);
					byte[] answer = Zip(Encoding.UTF8.GetBytes(Handle(XDocument.Parse(xml).Root).ToString()));
					Write(stream, "HTTP/1.1 200 OK\r\nContent-Type: application/xml\r\nContent-Encoding: gzip\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(answer, 0, answer.Length);
					stream.Flush();
				}
				catch (IOException)
				{
				}
			}
		}

		private XElement Handle(XElement request)
		{
			string kind = request.Name.LocalName.Replace("MSETransactionRequest", string.Empty);
			string identifier = (string)request.Element(Mse + "Identifier") ?? string.Empty;
			XElement response = new XElement(Mse + (kind + "MSETransactionResponse"),
				new XAttribute("VersionMajor", 1), new XAttribute("VersionMinor", 0), new XAttribute("VersionRevision", 0));
			int detail = 0;
			string transaction = null;
			List<XElement> basket = null;
			lock (sync)
			{
				switch (kind)
				{
					case "Claim":
						if (!waiting.ContainsKey(identifier))
							detail = 1;
						else if (claimed.ContainsKey(identifier))
							detail = 2;
						else
						{
							basket = waiting[identifier];
							waiting.Remove(identifier);
							if (basket.Count == 0)
								detail = 3;
							else
							{
								transaction = "T" + (++transactions).ToString("00000", CultureInfo.InvariantCulture);
								claimed[identifier] = transaction;
							}
						}
						break;
					case "Finalize":
					case "Release":
						if (!claimed.TryGetValue(identifier, out transaction))
							detail = 1;
						else
							claimed.Remove(identifier);
						break;
					default:
						response.Add(new XElement(Mse + "StatusCode", 2), new XElement(Mse + "StatusDetailCode", 0));
						return response;
				}
			}
			if (transaction != null)
				Output?.Invoke(kind.ToUpperInvariant() + " " + identifier + " " + transaction);
			response.Add(
				new XElement(Mse + "RequestId", transaction ?? string.Empty),
				new XElement(Mse + "StatusCode", detail == 0 ? 0 : 1),
				new XElement(Mse + "StatusDetailCode", detail),
				new XElement(Mse + "Identifier", identifier),
				new XElement(Mse + "IdentifierType", (string)request.Element(Mse + "IdentifierType") ?? "WorkstationId"));
			if (kind == "Claim")
			{
				response.Add(new XElement(Mse + "RequiredAuditType", "None"));
				if (detail == 0)
					response.Add(basket);
			}
			return response;
		}

		private static string ReadHead(NetworkStream stream)
		{
			List<byte> head = new List<byte>();
			while (true)
			{
				int b = stream.ReadByte();
				if (b < 0) return null;
				head.Add((byte)b);
				int n = head.Count;
				if (n >= 4 && head[n - 4] == 13 && head[n - 3] == 10 && head[n - 2] == 13 && head[n - 1] == 10)
					return Encoding.ASCII.GetString(head.ToArray(), 0, n - 4);
			}
		}

		private static void Write(NetworkStream stream, string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			stream.Write(bytes, 0, bytes.Length);
		}

		private static byte[] Unzip(byte[] data)
		{
			using (MemoryStream output = new MemoryStream())
			using (GZipStream gzip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
			{
				gzip.CopyTo(output);
				return output.ToArray();
			}
		}

		private static byte[] Zip(byte[] data)
		{
			using (MemoryStream output = new MemoryStream())
			{
				using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress, true))
					gzip.Write(data, 0, data.Length);
				return output.ToArray();
			}
		}
	}
}
