// Stand-in for the BKS e-certificate service as 047's CertificateRemoteService calls it: HTTP JSON on 127.0.0.1, every
// request with the header X-API-KEY (another key: 401). Amounts are kopecks.
//   GET  /api/v1/certificates/NUMBER/valid-for-activation -> {"name","number","value"} for a certificate not yet active
//   POST /api/v1/certificates/hold {system_uuid, cert_number, requested_amount, ...}
//        -> {"approved_amount" (at most what is free), "remaining_balance"}; the amount stays held under system_uuid
//   POST /api/v1/certificates/transactions [{system_uuid, type, parent_system_uuid, cert_number, ...}]
//        -> {"savedUids","duplicates","errors"}: activation makes the certificate active with its value, capture takes
//           its parent hold off the balance, release frees it, refund gives a capture back
// Errors answer {"errorCode","message"} with 404 (unknown certificate), 409 (already active / not active).
//   mono bin/BksCertificateService.exe PORT APIKEY     (PORT 0: a free port) prints "PORT n" and one line a call.
// Commands on stdin: "cert NUMBER VALUE" (a certificate for sale), "cert NUMBER VALUE active" (one with that balance),
// "balance NUMBER"; an empty line ends.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace BksCertificateService
{
	public sealed class BksCertificateServer : IDisposable
	{
		private class Certificate
		{
			public string Number;
			public int Value;
			public bool Active;
			public int Balance;
		}

		private class Hold
		{
			public string CertNumber;
			public int Amount;
		}

		private readonly object sync = new object();
		private readonly HttpListener listener = new HttpListener();
		private readonly string apiKey;
		private readonly Dictionary<string, Certificate> certificates = new Dictionary<string, Certificate>();
		private readonly Dictionary<Guid, Hold> holds = new Dictionary<Guid, Hold>();
		private readonly Dictionary<Guid, Hold> captures = new Dictionary<Guid, Hold>();
		private readonly Dictionary<Guid, string> transactions = new Dictionary<Guid, string>();

		public readonly int Port;

		/// <summary>Called with one line a request (method, path, answer status).</summary>
		public Action<string> Logged = delegate { };

		public BksCertificateServer(int port, string apiKey)
		{
			this.apiKey = apiKey;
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

		public void AddCertificate(string number, int value, bool active)
		{
			lock (sync)
			{
				certificates[number] = new Certificate { Number = number, Value = value, Active = active, Balance = active ? value : 0 };
			}
		}

		/// <summary>Balance of an active certificate less what is held; null for an inactive or unknown one.</summary>
		public int? Balance(string number)
		{
			lock (sync)
			{
				Certificate certificate;
				return certificates.TryGetValue(number, out certificate) && certificate.Active ? (int?)Free(certificate) : null;
			}
		}

		/// <summary>Types of the transactions taken so far, by their system_uuid.</summary>
		public Dictionary<Guid, string> Transactions
		{
			get { lock (sync) return new Dictionary<Guid, string>(transactions); }
		}

		private int Free(Certificate certificate)
		{
			int free = certificate.Balance;
			foreach (Hold hold in holds.Values)
			{
				if (hold.CertNumber == certificate.Number)
					free -= hold.Amount;
			}
			return free;
		}

		private void Serve()
		{
			while (listener.IsListening)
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
				int status;
				JToken answer;
				try
				{
					string body;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						body = reader.ReadToEnd();
					lock (sync)
						status = Answer(context.Request.HttpMethod, context.Request.Url.AbsolutePath, context.Request.Headers["X-API-KEY"], body, out answer);
				}
				catch (Exception ex)
				{
					status = 400;
					answer = Error("BAD_REQUEST", ex.Message);
				}
				Logged(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
				byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString());
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		private static JObject Error(string code, string message)
		{
			return new JObject { { "errorCode", code }, { "message", message } };
		}

		private int Answer(string method, string path, string key, string body, out JToken answer)
		{
			const string prefix = "/api/v1/certificates/";
			if (key != apiKey)
			{
				answer = Error("UNAUTHORIZED", "Неверный API-ключ");
				return 401;
			}
			if (!path.StartsWith(prefix))
			{
				answer = Error("NOT_FOUND", "Нет метода " + path);
				return 404;
			}
			string resource = path.Substring(prefix.Length);
			Certificate certificate;
			if (method == "GET" && resource.EndsWith("/valid-for-activation"))
			{
				string number = Uri.UnescapeDataString(resource.Substring(0, resource.Length - "/valid-for-activation".Length));
				if (!certificates.TryGetValue(number, out certificate))
				{
					answer = Error("NOT_FOUND", "Сертификат " + number + " не найден");
					return 404;
				}
				if (certificate.Active)
				{
					answer = Error("ALREADY_ACTIVE", "Сертификат " + number + " уже активирован");
					return 409;
				}
				answer = new JObject { { "name", "Подарочный сертификат" }, { "number", number }, { "value", certificate.Value } };
				return 200;
			}
			if (method == "POST" && resource == "hold")
			{
				JObject request = JObject.Parse(body);
				string number = (string)request["cert_number"];
				if (!certificates.TryGetValue(number, out certificate))
				{
					answer = Error("NOT_FOUND", "Сертификат " + number + " не найден");
					return 404;
				}
				if (!certificate.Active)
				{
					answer = Error("NOT_ACTIVE", "Сертификат " + number + " не активирован");
					return 409;
				}
				int free = Free(certificate);
				int approved = Math.Max(0, Math.Min((int)request["requested_amount"], free));
				if (approved > 0)
					holds[new Guid((string)request["system_uuid"])] = new Hold { CertNumber = number, Amount = approved };
				answer = new JObject { { "approved_amount", approved }, { "remaining_balance", free - approved } };
				return 200;
			}
			if (method == "POST" && resource == "transactions")
			{
				JArray saved = new JArray();
				JArray duplicates = new JArray();
				JObject errors = new JObject();
				foreach (JObject transaction in JArray.Parse(body))
				{
					Guid id = new Guid((string)transaction["system_uuid"]);
					if (transactions.ContainsKey(id))
					{
						duplicates.Add(id.ToString());
						continue;
					}
					string error = Apply(transaction);
					if (error != null)
					{
						errors[id.ToString()] = error;
						continue;
					}
					transactions[id] = (string)transaction["type"];
					saved.Add(id.ToString());
				}
				answer = new JObject { { "savedUids", saved }, { "duplicates", duplicates }, { "errors", errors } };
				return 200;
			}
			answer = Error("NOT_FOUND", "Нет метода " + method + " " + path);
			return 404;
		}

		/// <summary>A posted transaction on the balances; the reason it can't be taken, or null.</summary>
		private string Apply(JObject transaction)
		{
			string type = (string)transaction["type"];
			string number = (string)transaction["cert_number"];
			string parent = (string)transaction["parent_system_uuid"];
			Guid parentId = string.IsNullOrEmpty(parent) ? Guid.Empty : new Guid(parent);
			Certificate certificate;
			if (!certificates.TryGetValue(number, out certificate))
				return "Сертификат " + number + " не найден";
			Hold hold;
			switch (type)
			{
				case "activation":
					if (certificate.Active)
						return "Сертификат " + number + " уже активирован";
					certificate.Active = true;
					certificate.Balance = certificate.Value;
					return null;
				case "capture":
					if (!holds.TryGetValue(parentId, out hold))
						return "Холдирование " + parent + " не найдено";
					holds.Remove(parentId);
					certificate.Balance -= hold.Amount;
					captures[new Guid((string)transaction["system_uuid"])] = hold;
					return null;
				case "release":
					if (!holds.Remove(parentId))
						return "Холдирование " + parent + " не найдено";
					return null;
				case "refund":
					if (!captures.TryGetValue(parentId, out hold))
						return "Списание " + parent + " не найдено";
					captures.Remove(parentId);
					certificate.Balance += hold.Amount;
					return null;
				case "hold":
				case "validation":
					return null;
				default:
					return "Неизвестный тип " + type;
			}
		}

		public void Dispose()
		{
			listener.Close();
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			BksCertificateServer server = new BksCertificateServer(args.Length > 0 ? int.Parse(args[0]) : 0, args.Length > 1 ? args[1] : "key");
			server.Logged = Console.WriteLine;
			Console.WriteLine("PORT " + server.Port);
			string line;
			while (!string.IsNullOrEmpty(line = Console.ReadLine()))
			{
				string[] words = line.Split(' ');
				if (words[0] == "cert" && words.Length >= 3)
					server.AddCertificate(words[1], int.Parse(words[2]), words.Length > 3 && words[3] == "active");
				else if (words[0] == "balance" && words.Length == 2)
					Console.WriteLine("BALANCE " + words[1] + " " + server.Balance(words[1]));
				else
					Console.WriteLine("? cert NUMBER VALUE [active] | balance NUMBER");
			}
			server.Dispose();
		}
	}
}
