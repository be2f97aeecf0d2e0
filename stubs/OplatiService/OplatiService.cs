// Stand-in for the Oplati QR payment service as 029's OplatiApiManager calls it: HTTP JSON on 127.0.0.1, any path
// prefix before "pos/". Every request names the cash desk (header regNum, refused with 403 when it is not REGNUM);
// the calls with a token (header token) get 401 for a token not issued last, and a renewed token in the answer's
// header token.
//   POST pos/token                  -> {"token"}
//   POST pos/demandPayment          {paymentMode 1|2} -> {"pin"} (static QR: the buyer types it) or {"dynamicQR"}
//   GET  pos/consumerStatus         -> {"isConsumerReady"}: true once "ready" was typed after a demand
//   GET  pos/loyaltyCards?authCode= -> the cards set with "loyalty"
//   POST pos/payments               {authCode, shift, sum, orderNumber} -> a payment, status 0 (pending)
//   GET  pos/payments/ID            -> the payment (status 0 pending, 1 paid, 2 declined, 3 no funds)
//   POST pos/payments/ID/reversals  {regNum, shift, sum, orderNumber} -> the return (paymentType 3, status 1)
//   GET  pos/reports?shift=         -> the shift's payments and returns
//   mono OplatiService.exe PORT REGNUM     (PORT 0: a free port) prints "PORT n" and one line per call.
// Commands on stdin: "confirm [ID]", "decline [ID]", "nofunds [ID]" end a pending payment (the last one without ID),
// "ready" makes the buyer ready, "loyalty CARD" adds a loyalty card of the buyer, "expire" drops the token;
// an empty line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace OplatiService
{
	/// <summary>
	/// Runs a local HTTP payment service that a till can call, with an operator steering it from
	/// standard input. Main takes the given port or borrows a free one from a short-lived
	/// TcpListener, then passes each typed line to Service.Command until an empty line, "quit" or
	/// end of input. Service.Handle and Command take the same lock, so operator commands and HTTP
	/// calls never run at once. After the token check passes, the token is replaced before the call
	/// runs, so even a 400 or 404 reply carries the new one. Payments and reversals take their IDs
	/// from one counter that starts at a tick-derived value.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0], CultureInfo.InvariantCulture) : 0;
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Service service = new Service(port, args.Length > 1 ? args[1] : "1");
			service.Start();
			Console.WriteLine("PORT " + port);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				line = line.Trim();
				if (line.Length == 0 || line == "quit")
					break;
				Console.WriteLine(service.Command(line));
			}
			service.Stop();
			return 0;
		}
	}

	internal sealed class Payment
	{
		public long Id;
		public int Type;
		public decimal Sum;
		public int Status;
		public string Shift;
		public string OrderNumber;
		public DateTime Created;
		public DateTime? Paid;
		public decimal Returned;

		public JObject ToJson()
		{
			return new JObject(new JProperty("paymentId", Id), new JProperty("paymentType", Type), new JProperty("sum", Sum),
				new JProperty("status", Status), new JProperty("createdDate", Created.ToString("yyyy-MM-ddTHH:mm:ss.fff")),
				new JProperty("paidDate", Paid.HasValue ? Paid.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff") : null),
				new JProperty("orderNumber", OrderNumber));
		}
	}

	public sealed class Service
	{
		readonly HttpListener listener = new HttpListener();
		readonly string regNum;
		readonly object sync = new object();
		readonly List<Payment> payments = new List<Payment>();
		readonly List<string> loyaltyCards = new List<string>();
		readonly Random random = new Random();
		string token;
		bool demanded, consumerReady;
		long nextId = 1000 + DateTime.Now.Ticks % 100000;

		public Service(int port, string regNum)
		{
			this.regNum = regNum;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			Thread t = new Thread(Serve);
			t.IsBackground = true;
			t.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		public string Command(string line)
		{
			string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			lock (sync)
			{
				switch (words[0])
				{
					case "confirm":
					case "decline":
					case "nofunds":
					{
						Payment p = words.Length > 1 ? payments.Find(x => x.Id.ToString(CultureInfo.InvariantCulture) == words[1])
							: payments.FindLast(x => x.Status == 0);
						if (p == null || p.Status != 0)
							return "ERROR no pending payment";
						p.Status = words[0] == "confirm" ? 1 : words[0] == "decline" ? 2 : 3;
						if (p.Status == 1)
							p.Paid = DateTime.Now;
						return "OK " + words[0] + " " + p.Id;
					}
					case "ready":
						if (!demanded)
							return "ERROR no demand";
						consumerReady = true;
						return "OK ready";
					case "loyalty":
						if (words.Length > 1)
							loyaltyCards.Add(words[1]);
						return "OK loyalty " + loyaltyCards.Count;
					case "expire":
						token = null;
						return "OK expire";
				}
			}
			return "ERROR unknown command " + words[0];
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext ctx;
				try
				{
					ctx = listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				try
				{
					Handle(ctx);
				}
				catch (Exception e)
				{
					Console.WriteLine("ERROR " + e);
					try { Reply(ctx, 500, Error(500, e.Message), null); }
					catch (Exception) { }
				}
			}
		}

		static JObject Error(int code, string message)
		{
			return new JObject(new JProperty("code", code), new JProperty("devMessage", message),
				new JProperty("userMessage", new JObject(new JProperty("lang_ru", message), new JProperty("lang_en", message))));
		}

		static void Reply(HttpListenerContext ctx, int status, JToken body, string newToken)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
			ctx.Response.StatusCode = status;
			if (newToken != null)
				ctx.Response.Headers["token"] = newToken;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		void Handle(HttpListenerContext ctx)
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string path = ctx.Request.Url.AbsolutePath;
			int at = path.IndexOf("pos/", StringComparison.Ordinal);
			path = at < 0 ? path : path.Substring(at + 4);
			string method = ctx.Request.HttpMethod;
			JObject request = body.Trim().Length == 0 ? new JObject() : JObject.Parse(body);

			lock (sync)
			{
				if (ctx.Request.Headers["regNum"] != regNum)
				{
					Console.WriteLine("FORBIDDEN " + ctx.Request.Headers["regNum"]);
					Reply(ctx, 403, Error(403, "Касса не зарегистрирована"), null);
					return;
				}
				if (path == "token" && method == "POST")
				{
					token = Guid.NewGuid().ToString("N");
					Console.WriteLine("TOKEN");
					Reply(ctx, 200, new JObject(new JProperty("token", token)), null);
					return;
				}
				if (path == "consumerStatus")
				{
					Reply(ctx, 200, new JObject(new JProperty("isConsumerReady", consumerReady), new JProperty("loyaltyCards", new JArray())), null);
					return;
				}
				if (path == "loyaltyCards")
				{
					JArray cards = new JArray();
					int n = 0;
					foreach (string card in loyaltyCards)
						cards.Add(new JObject(new JProperty("cardId", ++n), new JProperty("cardNumber", card)));
					Reply(ctx, 200, cards, null);
					return;
				}
				if (path.StartsWith("payments/") && method == "GET")
				{
					Payment p = Find(path.Substring("payments/".Length));
					if (p == null)
						Reply(ctx, 404, Error(404, "Платеж не найден"), null);
					else
						Reply(ctx, 200, p.ToJson(), null);
					return;
				}

				// The calls below need the token issued last.
				if (token == null || ctx.Request.Headers["token"] != token)
				{
					Console.WriteLine("UNAUTHORIZED " + path);
					Reply(ctx, 401, Error(401, "Токен недействителен"), null);
					return;
				}
				token = Guid.NewGuid().ToString("N");

				if (path == "demandPayment" && method == "POST")
				{
					int mode = (int?)request["paymentMode"] ?? 0;
					demanded = true;
					consumerReady = false;
					JObject r = new JObject(new JProperty("sessionId", (int)(nextId % 100000)));
					if (mode == 1)
						r["pin"] = random.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
					else
						r["dynamicQR"] = "OPLATI-" + regNum + "-" + Guid.NewGuid().ToString("N").Substring(0, 12);
					Console.WriteLine("DEMAND " + mode + " " + (string)(r["pin"] ?? r["dynamicQR"]));
					Reply(ctx, 200, r, token);
					return;
				}
				if (path == "payments" && method == "POST")
				{
					string authCode = (string)request["authCode"];
					if (string.IsNullOrEmpty(authCode) && !consumerReady)
					{
						Reply(ctx, 400, Error(400, "Покупатель не готов"), token);
						return;
					}
					Payment p = new Payment { Id = nextId++, Type = 1, Sum = (decimal)request["sum"], Status = 0, Shift = (string)request["shift"],
						OrderNumber = (string)request["orderNumber"], Created = DateTime.Now };
					payments.Add(p);
					demanded = false;
					consumerReady = false;
					Console.WriteLine("PAYMENT " + p.Id + " " + p.Sum.ToString(CultureInfo.InvariantCulture) + " " + (authCode ?? ""));
					Reply(ctx, 200, p.ToJson(), token);
					return;
				}
				if (path.StartsWith("payments/") && path.EndsWith("/reversals") && method == "POST")
				{
					Payment original = Find(path.Substring("payments/".Length, path.Length - "payments/".Length - "/reversals".Length));
					decimal sum = (decimal)request["sum"];
					if (original == null || original.Type != 1 || original.Status != 1 || sum <= 0 || original.Sum - original.Returned < sum)
					{
						Console.WriteLine("REVERSAL-REFUSED " + path);
						Reply(ctx, 400, Error(400, "Возврат невозможен"), token);
						return;
					}
					original.Returned += sum;
					Payment r = new Payment { Id = nextId++, Type = 3, Sum = sum, Status = 1, Shift = (string)request["shift"],
						OrderNumber = (string)request["orderNumber"], Created = DateTime.Now, Paid = DateTime.Now };
					payments.Add(r);
					Console.WriteLine("REVERSAL " + r.Id + " " + original.Id + " " + sum.ToString(CultureInfo.InvariantCulture));
					Reply(ctx, 200, r.ToJson(), token);
					return;
				}
				if (path == "reports" && method == "GET")
				{
					string shift = ctx.Request.QueryString["shift"] ?? "";
					JArray list = new JArray();
					foreach (Payment p in payments)
						if (p.Shift == shift)
							list.Add(p.ToJson());
					Console.WriteLine("REPORT " + shift + " " + list.Count);
					Reply(ctx, 200, list, token);
					return;
				}
				Reply(ctx, 404, Error(404, "Нет такого метода"), token);
			}
		}

		Payment Find(string id)
		{
			return payments.Find(x => x.Id.ToString(CultureInfo.InvariantCulture) == id);
		}
	}
}
