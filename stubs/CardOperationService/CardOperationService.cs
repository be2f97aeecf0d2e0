// Stand-in for the card operation service of 030 (QuataRa, "ZPOS"): HTTP JSON on 127.0.0.1.
//   POST /login          Basic LOGIN:PASSWORD -> {"sessionId"}; a wrong login answers 401.
//   POST /cardOperation  header sessionId (401 when it is not the current session), body {"operation": ...}:
//        Init (opens the day), EchoTest, MerchandisePurchase (amount, reqGID), TechReversal (reqGID),
//        CustomerReversal / Return (amount, rrn, cati), BatchInq (report of the day), BatchClose (closes it).
//        The answer carries statusCode ("0" approved), statusDesc, PAN, authCode, bank, cati, rrn and the slip
//        in htmlReceipt (a client and a bank copy).
//   POST /logSend        {} -> {}.
//   mono CardOperationService.exe PORT LOGIN PASSWORD   (PORT 0: a free port) prints "PORT n", one line per call.
// Commands on stdin: "decline" declines the next card operation, "expire" makes the session stale (401),
// "card PAN" sets the card number; an empty line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace CardOperationService
{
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
			Service service = new Service(port, args.Length > 1 ? args[1] : "user", args.Length > 2 ? args[2] : "password");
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

	internal sealed class Operation
	{
		public string Name;
		public decimal Amount;
		public string Rrn;
		public string AuthCode;
		public string Pan;
		public string ReqId;
		public bool Reversed;
	}

	public sealed class Service
	{
		const string Bank = "ЗАО \"ТЕСТ-БАНК\"";
		const string Cati = "CPD0000001";
		readonly HttpListener listener = new HttpListener();
		readonly string login, password;
		readonly object sync = new object();
		readonly List<Operation> batch = new List<Operation>();
		string sessionId;
		bool dayOpen, decline;
		int rrnCounter = (int)(DateTime.Now.Ticks % 100000), authCounter = 300000 + (int)(DateTime.Now.Ticks % 100000);
		string pan = "4255********1234";

		public Service(int port, string login, string password)
		{
			this.login = login;
			this.password = password;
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
					case "decline": decline = true; return "OK decline";
					case "expire": sessionId = Guid.NewGuid().ToString("N"); return "OK expire";
					case "card": if (words.Length > 1) pan = words[1]; return "OK card " + pan;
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
					Console.WriteLine("ERROR " + e.Message);
					try { Reply(ctx, 500, new JObject(new JProperty("error", new JObject(new JProperty("code", "500"), new JProperty("message", e.Message))))); }
					catch (Exception) { }
				}
			}
		}

		static void Reply(HttpListenerContext ctx, int status, JObject body)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(body.ToString());
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = "application/json; charset=utf-8";
			ctx.Response.ContentLength64 = bytes.Length;
			ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
			ctx.Response.OutputStream.Close();
		}

		static JObject Error(string code, string message)
		{
			return new JObject(new JProperty("error", new JObject(new JProperty("code", code), new JProperty("message", message))));
		}

		void Handle(HttpListenerContext ctx)
		{
			string body;
			using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			string path = ctx.Request.Url.AbsolutePath;

			lock (sync)
			{
				if (path == "/login")
				{
					string auth = ctx.Request.Headers["Authorization"] ?? "";
					string expected = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(login + ":" + password));
					if (auth != expected)
					{
						Console.WriteLine("LOGIN refused");
						Reply(ctx, 401, Error("401", "Неверный логин или пароль"));
						return;
					}
					sessionId = Guid.NewGuid().ToString("N");
					Console.WriteLine("LOGIN " + sessionId);
					Reply(ctx, 200, new JObject(new JProperty("sessionId", sessionId)));
					return;
				}

				if (sessionId == null || ctx.Request.Headers["sessionId"] != sessionId)
				{
					Console.WriteLine("UNAUTHORIZED " + path);
					Reply(ctx, 401, Error("401", "Сессия недействительна"));
					return;
				}

				if (path == "/logSend")
				{
					Console.WriteLine("LOGSEND");
					Reply(ctx, 200, new JObject());
					return;
				}
				if (path != "/cardOperation")
				{
					Reply(ctx, 404, Error("404", "Нет такого метода"));
					return;
				}

				JObject request = JObject.Parse(body.Length == 0 ? "{}" : body);
				string operation = (string)request["operation"];
				Reply(ctx, 200, CardOperation(operation, request));
			}
		}

		JObject Status(string operation, string code, string description)
		{
			return new JObject(new JProperty("operation", operation), new JProperty("statusCode", code), new JProperty("statusDesc", description),
				new JProperty("bank", Bank), new JProperty("cati", Cati));
		}

		JObject CardOperation(string operation, JObject request)
		{
			decimal amount = request["amount"] != null ? (decimal)request["amount"] : 0m;
			switch (operation)
			{
				case "Init":
					dayOpen = true;
					Console.WriteLine("INIT");
					return Status(operation, "0", "Смена открыта");
				case "EchoTest":
					Console.WriteLine("ECHO");
					return Status(operation, "0", "Связь установлена");
				case "BatchInq":
				{
					Console.WriteLine("REPORT " + batch.Count);
					JObject r = Status(operation, "0", "Отчет сформирован");
					r["htmlReceipt"] = Totals("ОТЧЕТ ЗА СМЕНУ");
					return r;
				}
				case "BatchClose":
				{
					Console.WriteLine("CLOSE " + batch.Count);
					JObject r = Status(operation, "0", "Смена закрыта");
					r["htmlReceipt"] = Totals("ЗАКРЫТИЕ СМЕНЫ");
					batch.Clear();
					dayOpen = false;
					return r;
				}
				case "MerchandisePurchase":
				case "Return":
				case "CustomerReversal":
				{
					if (!dayOpen)
					{
						Console.WriteLine("DAY-CLOSED " + operation);
						return Status(operation, "ZX", "Смена не открыта");
					}
					if (decline)
					{
						decline = false;
						Console.WriteLine("DECLINED " + operation + " " + amount.ToString(CultureInfo.InvariantCulture));
						return Status(operation, "05", "Отказано");
					}
					Operation op;
					if (operation == "CustomerReversal")
					{
						string rrn = (string)request["rrn"];
						Operation sale = batch.Find(o => o.Rrn == rrn && o.Name == "MerchandisePurchase" && !o.Reversed);
						if (sale == null || (string)request["cati"] != Cati || sale.Amount != amount)
						{
							Console.WriteLine("REVERSAL-NOTFOUND " + rrn);
							return Status(operation, "12", "Операция не найдена");
						}
						sale.Reversed = true;
						op = new Operation { Name = operation, Amount = amount, Rrn = sale.Rrn, AuthCode = sale.AuthCode, Pan = sale.Pan };
					}
					else
					{
						op = new Operation { Name = operation, Amount = amount, Pan = pan, ReqId = (string)request["reqGID"],
							Rrn = (++rrnCounter).ToString("000000000000"), AuthCode = (authCounter++ % 1000000).ToString("000000") };
					}
					batch.Add(op);
					Console.WriteLine(operation.ToUpperInvariant() + " " + amount.ToString(CultureInfo.InvariantCulture) + " " + op.Rrn);
					JObject r = Status(operation, "0", "Одобрено");
					r["PAN"] = op.Pan;
					r["authCode"] = op.AuthCode;
					r["rrn"] = op.Rrn;
					r["docNumber"] = batch.Count.ToString(CultureInfo.InvariantCulture);
					r["htmlReceipt"] = Slip(op);
					return r;
				}
				case "TechReversal":
				{
					string reqId = (string)request["reqGID"];
					Operation sale = batch.Find(o => o.ReqId == reqId && !o.Reversed);
					if (sale != null)
						sale.Reversed = true;
					Console.WriteLine("TECHREVERSAL " + reqId + (sale == null ? " none" : " " + sale.Rrn));
					JObject r = Status(operation, "0", "Отменено");
					r["rrn"] = sale == null ? "" : sale.Rrn;
					return r;
				}
			}
			return Status(operation ?? "", "ZZ", "Неизвестная операция");
		}

		string Slip(Operation op)
		{
			string title = op.Name == "MerchandisePurchase" ? "ОПЛАТА" : op.Name == "Return" ? "ВОЗВРАТ" : "ОТМЕНА";
			string body = Bank + "\n" + DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss") + "\nТЕРМИНАЛ " + Cati + "\n" + title + "\nКАРТА " + op.Pan
				+ "\nСУММА " + op.Amount.ToString("0.00", CultureInfo.InvariantCulture) + "\nКОД АВТ. " + op.AuthCode + "\nRRN " + op.Rrn + "\n";
			return body;
		}

		string Totals(string title)
		{
			decimal sales = 0, returns = 0, reversals = 0;
			int n = 0;
			foreach (Operation o in batch)
			{
				n++;
				if (o.Name == "MerchandisePurchase") sales += o.Amount;
				else if (o.Name == "Return") returns += o.Amount;
				else if (o.Name == "CustomerReversal") reversals += o.Amount;
			}
			return title + "\nТЕРМИНАЛ " + Cati + "\nОПЕРАЦИЙ " + n + "\nОПЛАТЫ " + sales.ToString("0.00", CultureInfo.InvariantCulture)
				+ "\nВОЗВРАТЫ " + returns.ToString("0.00", CultureInfo.InvariantCulture) + "\nОТМЕНЫ " + reversals.ToString("0.00", CultureInfo.InvariantCulture)
				+ "\nИТОГО " + (sales - returns - reversals).ToString("0.00", CultureInfo.InvariantCulture) + "\n";
		}
	}
}
