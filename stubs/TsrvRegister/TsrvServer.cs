// The register behind the stand-in's HTTP port: token, shift, documents, cash, orders and the receipt printer.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TsrvRegister
{
	public sealed class TsrvServer : IDisposable
	{
		private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		private readonly TcpListener listener;
		private readonly bool v1;
		private readonly object sync = new object();

		private bool authorized;
		private bool shiftOpen;
		private int shiftNumber;
		private DateTime shiftOpenDate;
		private uint nextNumber = 1;
		private int billNumber;
		private string lastUid;
		private string tradePointInformation = string.Empty;
		private readonly List<Document> documents = new List<Document>();
		private readonly Dictionary<int, JObject> zReports = new Dictionary<int, JObject>();
		private readonly Dictionary<string, decimal> cash = new Dictionary<string, decimal>();
		private readonly Dictionary<string, JObject> orders = new Dictionary<string, JObject>();
		private JObject rates = new JObject();
		private readonly List<string> printed = new List<string>();

		/// <summary>Serial of its token, PIN and PUK codes.</summary>
		public string Serial = "TSRV0001";
		public string Pin = "1111";
		public string Puk = "12345678";
		/// <summary>While set, connections are dropped unanswered.</summary>
		public volatile bool Offline;
		/// <summary>Where it reports what it prints and registers (the console in the program).</summary>
		public Action<string> Output;

		/// <summary>How many /tsrv messages it has received.</summary>
		public int Requests
		{
			get { lock (sync) return requests; }
		}

		private int requests;

		public TsrvServer(IPAddress address, int port, bool v1Errors)
		{
			v1 = v1Errors;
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

		/// <summary>What its printer printed so far: "LINE text", "QR data", "BARCODE data", "CUT", "DRAWER".</summary>
		public string[] Printed
		{
			get { lock (sync) return printed.ToArray(); }
		}

		/// <summary>Cash in the drawer in a currency.</summary>
		public decimal Cash(string currency)
		{
			lock (sync) return cash.ContainsKey(currency) ? cash[currency] : 0m;
		}

		public void Dispose()
		{
			listener.Stop();
		}

		#region HTTP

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
				if (Offline)
					return;
				try
				{
					NetworkStream stream = client.GetStream();
					string head = ReadHead(stream);
					if (head == null)
						return;
					string[] lines = head.Split(new[] { "\r\n" }, StringSplitOptions.None);
					string[] first = lines[0].Split(' ');
					int length = 0;
					bool expect = false;
					foreach (string line in lines.Skip(1))
					{
						int colon = line.IndexOf(':');
						if (colon < 0) continue;
						string name = line.Substring(0, colon).Trim().ToLowerInvariant();
						string value = line.Substring(colon + 1).Trim();
						if (name == "content-length") length = int.Parse(value);
						if (name == "expect" && value.ToLowerInvariant() == "100-continue") expect = true;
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

					string path = first.Length > 1 ? first[1] : "/";
					string answer;
					int status = 200;
					if (first[0] == "GET" && path.StartsWith("/printers"))
						answer = "[{\"vendor_id\":1208,\"product_id\":3605,\"vendor\":1208,\"product\":3605}]";
					else if (first[0] == "POST" && path.StartsWith("/tsrv"))
						answer = Handle(Encoding.UTF8.GetString(body));
					else
					{
						status = 404;
						answer = "{}";
					}
					byte[] bytes = Encoding.UTF8.GetBytes(answer);
					Write(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: "
						+ bytes.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(bytes, 0, bytes.Length);
					stream.Flush();
				}
				catch (IOException)
				{
				}
			}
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

		#endregion

		#region Messages

		private sealed class TsrvError : Exception
		{
			public readonly string V1Name, V2Name;

			public TsrvError(string v1Name, string v2Name, string description) : base(description)
			{
				V1Name = v1Name;
				V2Name = v2Name;
			}
		}

		private static TsrvError ShiftOpened() { return new TsrvError("AVQFR_SHIFT_IS_OPENED", "$.avtpcr.shift.opened", "Смена уже открыта"); }
		private static TsrvError ShiftClosed() { return new TsrvError("AVQFR_SHIFT_IS_CLOSED", "$.avtpcr.shift.closed", "Смена закрыта"); }
		private static TsrvError NotFound(string what) { return new TsrvError("TSRV_ITEM_NOT_FOUND", "tsrv.storage.entry-not-found", what + " не найден"); }

		private string Handle(string body)
		{
			JObject request = JObject.Parse(body);
			JObject headers = request["headers"] as JObject ?? new JObject();
			string action = (string)headers["action"];
			JObject answer = new JObject
			{
				["address"] = request["reply_address"],
				["reply_address"] = request["address"],
				["headers"] = new JObject()
			};
			try
			{
				JToken data;
				lock (sync)
				{
					requests++;
					data = Dispatch(action, (string)request["address"] ?? string.Empty, headers, request["data"]);
				}
				answer["type"] = "send";
				answer["data"] = data ?? JValue.CreateNull();
			}
			catch (TsrvError e)
			{
				answer["type"] = "error";
				answer["data"] = new JObject { ["name"] = v1 ? e.V1Name : e.V2Name, ["description"] = e.Message };
			}
			return answer.ToString(Formatting.None);
		}

		private JToken Dispatch(string action, string address, JObject headers, JToken data)
		{
			currentHeaders = headers;
			if (address.StartsWith("ik.service.token"))
			{
				if ((string)headers["token"] != Serial)
					throw new TsrvError("TSRV_TOKEN_NOT_FOUND", "tokens.manager.missing", "Токен " + (string)headers["token"] + " не найден");
				if (address.StartsWith("ik.service.token.") && address != "ik.service.token.authority" && !authorized)
					throw new TsrvError("AVQFR_SESSION_NOT_AUTHORIZED", "$.avqfr.session.not-authorized", "Сессия не авторизована");
			}

			switch (action)
			{
				case "version":
					return new JObject { ["version"] = "2.1.0", ["kind"] = "tsrv", ["build"] = "1" };
				case "pause_receipts_sending":
				case "resume_receipts_sending":
					return null;
				case "authorize":
					if ((string)data?["pin"] != Pin)
						throw new TsrvError("AVQFR_ACCESS_DENIED", "$.avqfr.access-denied", "Неверный PIN-код");
					authorized = true;
					return null;
				case "logout":
					authorized = false;
					return null;
				case "change_pin_code":
					if ((string)data?["puk"] != Puk)
						throw new TsrvError("AVQFR_ACCESS_DENIED", "$.avqfr.access-denied", "Неверный PUK-код");
					Pin = (string)data["pin"];
					return null;
				case "get_tokens":
					return new JArray(TokenInfo());
				case "get_token_by_serial":
					return TokenInfo();
				case "get_token_state":
					return new JObject { ["last_uid"] = lastUid, ["shift_state"] = ShiftState() };
				case "get_status":
					return "active";
				case "update_status":
					return new JObject { ["isActive"] = true, ["companyName"] = "ООО Касса", ["taxNumber"] = 100000001, ["rn"] = 1, ["tradeName"] = "Магазин", ["tradeAddr"] = "г. Минск" };
				case "set_trade_point_name":
					tradePointInformation = (string)data ?? string.Empty;
					return null;
				case "set_trade_point_information":
					tradePointInformation = (string)data?["content"] ?? string.Empty;
					return null;
				case "get_cash_in_token":
					return new JArray(cash.Where(c => data == null || data.Type != JTokenType.String || (string)data == c.Key)
						.Select(c => new JObject { ["currency"] = c.Key, ["cash"] = Money(c.Value) }));
				case "next_cheque_number":
					return nextNumber;
				case "get_stored_documents":
					return 0;
				case "get_oldest_document":
					return null;
				case "get_total_income":
					return Money(ShiftDocuments().Where(d => d.Currency == ((string)data ?? "BYN")).Sum(d => d.Income));
				case "get_minmax_receipts":
				{
					ushort? shift = data != null && data.Type == JTokenType.Integer ? (ushort?)(int)data : null;
					List<Document> docs = documents.Where(d => shift == null ? d.Shift == shiftNumber : d.Shift == shift).ToList();
					return new JObject { ["min"] = docs.Count > 0 ? docs.Min(d => d.Number) : 0, ["max"] = docs.Count > 0 ? docs.Max(d => d.Number) : 0 };
				}
				case "get_rates":
					return rates;
				case "openShift":
					if (shiftOpen)
						throw ShiftOpened();
					OpenShift();
					JObject dfs = data?["mode"] as JObject;
					if (dfs?["dfs"]?["rates"] is JObject r)
						rates = r;
					return null;
				case "print_x_report":
					if (!shiftOpen)
						throw ShiftClosed();
					return Print(headers, Report(false));
				case "close_shift":
				{
					if (!shiftOpen)
						throw ShiftClosed();
					JObject report = Report(true);
					zReports[shiftNumber] = report;
					shiftOpen = false;
					rates = new JObject();
					Report("Z " + shiftNumber);
					return Print(headers, report);
				}
				case "get_z_report_copy":
				{
					int number = (int?)data?["number"] ?? 0;
					if (!zReports.ContainsKey(number))
						throw NotFound("Z-отчёт " + number);
					return Print(headers, zReports[number]);
				}
				case "create_sale":
					return Print(headers, Sale(data["sale"], UniqueId(data, "sale"), null).Json);
				case "create_money_back":
					return Print(headers, MoneyBack(data["money_back"], UniqueId(data, "money_back")).Json);
				case "create_rollback":
					return Print(headers, Rollback(data["rollback"], UniqueId(data, "rollback")).Json);
				case "create_deposit":
					return Print(headers, SumDocument("deposit", data, 1).Json);
				case "create_withdraw":
					return Print(headers, SumDocument("withdraw", data, -1).Json);
				case "create_client_withdraw":
					return Print(headers, SumDocument("client_withdraw", data, -1).Json);
				case "print_prev_receipt":
				{
					uint number = (uint?)data?["number"] ?? 0;
					int? shift = (int?)data?["shift_number"];
					Document doc = documents.LastOrDefault(d => d.Number == number && (shift == null || d.Shift == shift));
					if (doc == null)
						throw NotFound("Чек " + number);
					JObject copy = (JObject)doc.Json.DeepClone();
					copy["type"] = doc.Type;
					copy["content"] = doc.Json.DeepClone();
					return Print(headers, copy);
				}
				case "find_receipt":
				{
					string uniqueId = (string)data?["unique_id"];
					int depth = (int?)data?["depth"] ?? 10;
					Document doc = documents.Skip(Math.Max(0, documents.Count - depth)).LastOrDefault(d => d.UniqueId != null && d.UniqueId == uniqueId);
					return doc?.Json;
				}
				case "create_or_edit_order":
				{
					string id = (string)data["order_id"];
					JObject order = (JObject)data.DeepClone();
					if (orders.ContainsKey(id))
						order["bill_number"] = orders[id]["bill_number"];
					orders[id] = order;
					Report("ORDER " + id + " " + Money(Calculate((JArray)order["items"], Dec(order["discount"]), Dec(order["markup"])).Total));
					return null;
				}
				case "get_orders":
				{
					JObject list = new JObject();
					foreach (KeyValuePair<string, JObject> o in orders)
						list[o.Key] = new JObject
						{
							["Sum"] = Money(Calculate((JArray)o.Value["items"], Dec(o.Value["discount"]), Dec(o.Value["markup"])).Total),
							["bill_number"] = o.Value["bill_number"]
						};
					return new JObject { ["orders"] = list };
				}
				case "bill_order":
				{
					JObject order = Order((string)data?["order_id"]);
					order["bill_number"] = ++billNumber;
					Totals t = Calculate((JArray)order["items"], Dec(order["discount"]), Dec(order["markup"]));
					PrintLine("СЧЁТ №" + billNumber + " ЗАКАЗ " + order["order_id"]);
					foreach (JObject item in t.Items)
						PrintLine((string)item["item"]["name"] + " " + (string)item["values"]["sum"]);
					PrintLine("ИТОГО " + Money(t.Total));
					return null;
				}
				case "pay_order":
				{
					string id = (string)data?["order_id"];
					JObject order = Order(id);
					JObject sale = new JObject
					{
						["header"] = new JObject { ["cashier"] = order["cashier"] },
						["items"] = order["items"],
						["payments"] = data["payments"],
						["cheque_discount"] = order["discount"],
						["cheque_markup"] = order["markup"]
					};
					Document doc = Sale(sale, (string)data["bundle"]?["unique_id"], id);
					orders.Remove(id);
					return Print(headers, doc.Json);
				}
				case "cancel_order":
				{
					string id = (string)data?["order_id"];
					Order(id);
					orders.Remove(id);
					Report("CANCEL ORDER " + id);
					return null;
				}
				case "request":
					PrintEscPos(Convert.FromBase64String((string)data?["b64_content"] ?? string.Empty), headers);
					return null;
				default:
					throw new TsrvError("TSRV_ACTION_NOT_FOUND", "tsrv.action.not-found", "Действие не найдено: " + action);
			}
		}

		private JObject TokenInfo()
		{
			return new JObject
			{
				["serial"] = Serial,
				["device_id"] = 777,
				["organization"] = "ООО Касса",
				["tax_number"] = 100000001,
				["pin_code_length"] = Pin.Length,
				["puk_code_length"] = Puk.Length,
				["operator_code"] = 1,
				["trade_point_name"] = "Магазин",
				["is_configured"] = true,
				["is_compatible"] = true,
				["version"] = "2.1.0",
				["server_config"] = new JObject { ["chw_max_value"] = 1000, ["organization"] = "ООО Касса", ["trade_point"] = new JObject { ["name"] = "Магазин", ["addr"] = "г. Минск" } }
			};
		}

		private JObject ShiftState()
		{
			if (!shiftOpen)
				return null;
			JObject cashIn = new JObject();
			foreach (KeyValuePair<string, decimal> c in cash)
				cashIn[c.Key] = Money(c.Value);
			return new JObject
			{
				["next_cheque_number"] = nextNumber,
				["shift_number"] = shiftNumber,
				["shift_open_date"] = shiftOpenDate,
				["cash_in"] = cashIn,
				["trade_point_information"] = tradePointInformation
			};
		}

		private void OpenShift()
		{
			shiftOpen = true;
			shiftNumber++;
			shiftOpenDate = DateTime.Now;
			Report("SHIFT " + shiftNumber);
		}

		private JObject Order(string id)
		{
			if (id == null || !orders.ContainsKey(id))
				throw new TsrvError("TORD_NOT_FOUND", "tsrv.storage.entry-not-found", "Заказ " + id + " не найден");
			return orders[id];
		}

		private static string UniqueId(JToken data, string document)
		{
			return (string)data["unique_id"] ?? (string)data[document]?["id"];
		}

		#endregion

		#region Documents

		private sealed class Document
		{
			public string Type, Uid, UniqueId, Currency = "BYN";
			public uint Number;
			public int Shift;
			public decimal Sum, Cash, Card, Other, Change;
			public bool Annulled;
			public JObject Json;

			/// <summary>What the document adds to the shift's income.</summary>
			public decimal Income
			{
				get { return Annulled ? 0m : Type == "sale" ? Sum : Type == "money_back" ? -Sum : 0m; }
			}
		}

		private sealed class Totals
		{
			public JArray Items = new JArray();
			public decimal Sum, Discount, Markup, Total;
			public readonly Dictionary<string, decimal> Taxes = new Dictionary<string, decimal>();
		}

		private static decimal Dec(JToken value)
		{
			string text = value == null || value.Type == JTokenType.Null ? null : (string)value;
			return string.IsNullOrEmpty(text) ? 0m : decimal.Parse(text, Inv);
		}

		private static string Money(decimal value)
		{
			return value.ToString("F2", Inv);
		}

		private static Totals Calculate(JArray items, decimal chequeDiscount, decimal chequeMarkup)
		{
			Totals t = new Totals();
			if (items == null || items.Count == 0)
				throw new TsrvError("TIN_EMPTY_ITEMS", "$.tin.items.empty", "В чеке нет позиций");
			foreach (JObject item in items)
			{
				decimal raw = Math.Round(Dec(item["price"]) * Dec(item["quantity"]), 2, MidpointRounding.AwayFromZero);
				decimal discount = Dec(item["discount"]), markup = Dec(item["markup"]);
				decimal sum = raw - discount + markup;
				string rate = (string)item["tax_rate"] ?? "tax0";
				decimal percent = rate == "tax10" ? 10m : rate == "tax20" ? 20m : rate == "tax25" ? 25m : 0m;
				decimal tax = Math.Round(sum * percent / (100m + percent), 2, MidpointRounding.AwayFromZero);
				t.Taxes[rate] = (t.Taxes.ContainsKey(rate) ? t.Taxes[rate] : 0m) + tax;
				t.Sum += sum;
				t.Discount += discount;
				t.Markup += markup;
				t.Items.Add(new JObject
				{
					["item"] = item.DeepClone(),
					["values"] = new JObject { ["raw_sum"] = Money(raw), ["discount"] = Money(discount), ["markup"] = Money(markup), ["sum"] = Money(sum), ["tax"] = Money(tax) }
				});
			}
			t.Total = t.Sum - chequeDiscount + chequeMarkup;
			t.Discount += chequeDiscount;
			t.Markup += chequeMarkup;
			return t;
		}

		private Document NewDocument(string type, JToken header, string uniqueId)
		{
			if (!shiftOpen)
				OpenShift();
			Document doc = new Document
			{
				Type = type,
				Number = nextNumber++,
				Shift = shiftNumber,
				Uid = Guid.NewGuid().ToString("N").ToUpperInvariant(),
				UniqueId = uniqueId,
				Currency = (string)header?["currency"] ?? "BYN"
			};
			if (doc.Currency.Length == 0) doc.Currency = "BYN";
			string link = "http://127.0.0.1:" + Port + "/check/" + doc.Uid;
			doc.Json = new JObject
			{
				["header"] = new JObject
				{
					["uid"] = doc.Uid,
					["cashier"] = header?["cashier"],
					["company_name"] = "ООО Касса",
					["trade_point_name"] = "Магазин",
					["device_id"] = 777,
					["serial_number"] = Serial,
					["tax_number"] = 100000001,
					["currency"] = doc.Currency,
					["date"] = DateTime.Now,
					["number"] = doc.Number,
					["shift_number"] = doc.Shift
				},
				["repr"] = new JObject { ["link"] = link },
				["extra"] = new JObject { ["link"] = link }
			};
			lastUid = doc.Uid;
			return doc;
		}

		private void Pay(JArray payments, Document doc)
		{
			if (payments != null)
				foreach (JObject payment in payments)
				{
					decimal value = Dec(payment["value"]);
					switch ((string)payment["payment_type"])
					{
						case "cash": doc.Cash += value; break;
						case "cashless": doc.Card += value; break;
						default: doc.Other += value; break;
					}
				}
		}

		private void AddCash(string currency, decimal sum)
		{
			decimal now = (cash.ContainsKey(currency) ? cash[currency] : 0m) + sum;
			if (now < 0m)
				throw new TsrvError("AVQFR_NEGATIVE_SHIFT_BALANCE", "$.avtpcr.shift.negative-balance", "Недостаточно наличных в кассе");
			cash[currency] = now;
		}

		private Document Sale(JToken sale, string uniqueId, string orderId)
		{
			Totals t = Calculate((JArray)sale["items"], Dec(sale["cheque_discount"]), Dec(sale["cheque_markup"]));
			Document probe = new Document();
			Pay((JArray)sale["payments"], probe);
			decimal paid = probe.Cash + probe.Card + probe.Other;
			if (paid < t.Total)
				throw new TsrvError("AVQFR_INCORRECT_PARAM", "$.tin.payments.insufficient", "Оплачено " + Money(paid) + " из " + Money(t.Total));
			decimal change = paid - t.Total;
			if (change > probe.Cash)
				throw new TsrvError("AVQFR_INCORRECT_PARAM", "$.tin.change.not-cash", "Сдача больше оплаты наличными");

			Document doc = NewDocument("sale", sale["header"], uniqueId);
			doc.Cash = probe.Cash; doc.Card = probe.Card; doc.Other = probe.Other;
			doc.Sum = t.Total;
			doc.Change = change;
			AddCash(doc.Currency, doc.Cash - change);
			doc.Json["items"] = t.Items;
			doc.Json["payments"] = sale["payments"]?.DeepClone() ?? new JArray();
			doc.Json["change"] = Money(change);
			doc.Json["sub_totals"] = new JObject
			{
				["sum"] = Money(t.Sum),
				["cheque_discount"] = Money(Dec(sale["cheque_discount"])),
				["cheque_markup"] = Money(Dec(sale["cheque_markup"])),
				["taxes"] = new JArray(t.Taxes.Select(x => new JObject { ["tax_rate"] = x.Key, ["sum"] = Money(x.Value) }))
			};
			doc.Json["totals"] = new JObject { ["sum"] = Money(t.Total), ["discount"] = Money(t.Discount), ["markup"] = Money(t.Markup) };
			documents.Add(doc);
			Report("SALE " + doc.Number + " " + Money(doc.Sum) + (orderId != null ? " ORDER " + orderId : string.Empty));
			PrintDocument(doc, "ЧЕК ПРОДАЖИ", t.Items);
			return doc;
		}

		private Document MoneyBack(JToken moneyBack, string uniqueId)
		{
			Totals t = Calculate((JArray)moneyBack["items"], 0m, 0m);
			Document probe = new Document();
			Pay((JArray)moneyBack["payments"], probe);
			if (probe.Cash + probe.Card + probe.Other != t.Total)
				throw new TsrvError("AVQFR_INCORRECT_PARAM", "$.tin.payments.mismatch", "Сумма возврата " + Money(probe.Cash + probe.Card + probe.Other) + " не равна " + Money(t.Total));
			string currency = (string)moneyBack["header"]?["currency"] ?? "BYN";
			if ((cash.ContainsKey(currency) ? cash[currency] : 0m) < probe.Cash)
				throw new TsrvError("AVQFR_NEGATIVE_SHIFT_BALANCE", "$.avtpcr.shift.negative-balance", "Недостаточно наличных в кассе");

			Document doc = NewDocument("money_back", moneyBack["header"], uniqueId);
			doc.Cash = probe.Cash; doc.Card = probe.Card; doc.Other = probe.Other;
			doc.Sum = t.Total;
			AddCash(doc.Currency, -doc.Cash);
			doc.Json["items"] = t.Items;
			doc.Json["payments"] = moneyBack["payments"]?.DeepClone() ?? new JArray();
			doc.Json["totals"] = new JObject { ["sum"] = Money(doc.Sum), ["cash"] = Money(doc.Cash), ["card"] = Money(doc.Card), ["other"] = Money(doc.Other) };
			documents.Add(doc);
			Report("MONEY_BACK " + doc.Number + " " + Money(doc.Sum));
			PrintDocument(doc, "ЧЕК ВОЗВРАТА", t.Items);
			return doc;
		}

		private Document Rollback(JToken rollback, string uniqueId)
		{
			int target = (int?)rollback["target_num"] ?? 0;
			Document sale = documents.LastOrDefault(d => d.Type == "sale" && d.Shift == shiftNumber && shiftOpen && !d.Annulled && (target == 0 || d.Number == target));
			if (sale == null)
				throw NotFound("Чек для аннулирования " + (target == 0 ? string.Empty : target.ToString()));
			AddCash(sale.Currency, -(sale.Cash - sale.Change));
			sale.Annulled = true;

			Document doc = NewDocument("rollback", rollback["header"], uniqueId);
			doc.Sum = sale.Sum;
			doc.Cash = sale.Cash - sale.Change; doc.Card = sale.Card; doc.Other = sale.Other;
			doc.Json["totals"] = new JObject { ["cash"] = Money(doc.Cash), ["card"] = Money(doc.Card), ["other"] = Money(doc.Other) };
			doc.Json["target_num"] = sale.Number;
			documents.Add(doc);
			Report("ROLLBACK " + doc.Number + " OF " + sale.Number);
			PrintDocument(doc, "ЧЕК АННУЛИРОВАНИЯ №" + sale.Number, null);
			return doc;
		}

		private Document SumDocument(string type, JToken data, int sign)
		{
			JToken sumData = data["sum_cheque_data"];
			decimal sum = Dec(sumData["sum"]);
			string currency = (string)sumData["header"]?["currency"] ?? "BYN";
			if (currency.Length == 0) currency = "BYN";
			if (sign < 0 && (cash.ContainsKey(currency) ? cash[currency] : 0m) < sum)
				throw new TsrvError("AVQFR_NEGATIVE_SHIFT_BALANCE", "$.avtpcr.shift.negative-balance", "Недостаточно наличных в кассе");
			Document doc = NewDocument(type, sumData["header"], (string)data["unique_id"] ?? (string)sumData["id"]);
			doc.Sum = sum;
			doc.Cash = sum;
			AddCash(doc.Currency, sign * sum);
			doc.Json["sum"] = Money(sum);
			documents.Add(doc);
			Report(type.ToUpperInvariant() + " " + doc.Number + " " + Money(sum));
			PrintDocument(doc, type == "deposit" ? "СЛУЖЕБНОЕ ВНЕСЕНИЕ" : type == "withdraw" ? "СЛУЖЕБНАЯ ВЫДАЧА" : "ВЫДАЧА КЛИЕНТУ", null);
			return doc;
		}

		private IEnumerable<Document> ShiftDocuments()
		{
			return documents.Where(d => d.Shift == shiftNumber);
		}

		private JObject Report(bool close)
		{
			List<Document> docs = ShiftDocuments().ToList();
			JObject counters = new JObject();
			JObject income = new JObject();
			foreach (string currency in docs.Select(d => d.Currency).Distinct())
			{
				List<Document> mine = docs.Where(d => d.Currency == currency).ToList();
				counters[currency] = new JObject
				{
					["sales"] = Counter(mine.Where(d => d.Type == "sale")),
					["money_backs"] = Counter(mine.Where(d => d.Type == "money_back")),
					["rollbacks"] = Counter(mine.Where(d => d.Type == "rollback")),
					["deposits"] = Counter(mine.Where(d => d.Type == "deposit")),
					["withdraws"] = Counter(mine.Where(d => d.Type == "withdraw")),
					["client_withdraws"] = Counter(mine.Where(d => d.Type == "client_withdraw"))
				};
				income[currency] = Money(mine.Sum(d => d.Income));
			}
			List<Document> sales = docs.Where(d => d.Type == "sale").ToList();
			JObject report = new JObject
			{
				["uid"] = Guid.NewGuid().ToString("N").ToUpperInvariant(),
				["device_id"] = 777,
				["tax_number"] = 100000001,
				["company_name"] = "ООО Касса",
				["open_date"] = shiftOpenDate,
				["close_date"] = close ? (JToken)DateTime.Now : JValue.CreateNull(),
				["number"] = shiftNumber,
				["first_sale_number"] = sales.Count > 0 ? sales.Min(d => d.Number) : 0,
				["last_sale_number"] = sales.Count > 0 ? sales.Max(d => d.Number) : 0,
				["sales_count"] = sales.Count,
				["currency_counters"] = counters,
				["total_income"] = income
			};
			return report;
		}

		private static JObject Counter(IEnumerable<Document> docs)
		{
			List<Document> list = docs.ToList();
			return new JObject
			{
				["count"] = list.Count,
				["sum"] = Money(list.Sum(d => d.Sum)),
				["cash"] = Money(list.Sum(d => d.Cash - d.Change)),
				["card"] = Money(list.Sum(d => d.Card)),
				["other"] = Money(list.Sum(d => d.Other))
			};
		}

		#endregion

		#region Printer

		private void Report(string line)
		{
			Output?.Invoke(line);
		}

		private void PrintLine(string line)
		{
			printed.Add("LINE " + line);
			Report("LINE " + line);
		}

		private JToken currentHeaders;

		/// <summary>Prints a report or document as the register does: the client's prefix, then its text.</summary>
		private JToken Print(JObject headers, JObject document)
		{
			if (headers["printer.dummy"] != null)
				return document;
			currentHeaders = headers;
			if (headers["printer.prefix"] != null)
				PrintEscPos(Convert.FromBase64String((string)headers["printer.prefix"]), headers);
			if (document["currency_counters"] != null)
			{
				PrintLine((document["close_date"].Type == JTokenType.Null ? "X-ОТЧЁТ" : "Z-ОТЧЁТ") + " СМЕНА №" + document["number"]);
				foreach (JProperty c in ((JObject)document["total_income"]).Properties())
					PrintLine("ВЫРУЧКА " + c.Name + " " + (string)c.Value);
			}
			return document;
		}

		private void PrintDocument(Document doc, string title, JArray items)
		{
			if (currentHeaders != null && currentHeaders["printer.dummy"] != null)
				return;
			PrintLine(title + " №" + doc.Number);
			if (items != null)
				foreach (JObject item in items)
					PrintLine((string)item["item"]["name"] + " " + (string)item["item"]["quantity"] + " x " + (string)item["item"]["price"] + " = " + (string)item["values"]["sum"]);
			PrintLine("ИТОГО " + Money(doc.Sum));
			// printer.style "qr": the receipt goes out with its link as a QR code
			if (currentHeaders != null && (string)currentHeaders["printer.style"] == "qr" && doc.Json != null)
			{
				string link = (string)doc.Json["repr"]["link"];
				printed.Add("QR " + link);
				Report("QR " + link);
			}
		}

		/// <summary>Prints ESC/POS: text lines by LF in the code page of the headers, QR codes, barcodes, the cut.</summary>
		private void PrintEscPos(byte[] data, JObject headers)
		{
			Encoding encoding = (string)headers["printer.cp866"] == "46" ? Encoding.GetEncoding(1251) : Encoding.GetEncoding(866);
			List<byte> text = new List<byte>();
			for (int i = 0; i < data.Length; i++)
			{
				byte b = data[i];
				if (b == 10)
				{
					PrintLine(encoding.GetString(text.ToArray()).TrimEnd());
					text.Clear();
				}
				else if (b == 27 && i + 1 < data.Length)
				{
					byte c = data[++i];
					if (c == (byte)'p') { i += 3; printed.Add("DRAWER"); Report("DRAWER"); }
					else if (c == (byte)'*' && i + 3 < data.Length) i += 3 + (data[i + 1] == 0 || data[i + 1] == 1 ? 1 : 3) * (data[i + 2] + data[i + 3] * 256);
					else if (c != (byte)'@') i += 1;
				}
				else if (b == 29 && i + 1 < data.Length)
				{
					byte c = data[++i];
					switch ((char)c)
					{
						case 'V':
							i += data[i + 1] >= 65 ? 2 : 1;
							printed.Add("CUT");
							Report("CUT");
							break;
						case 'k':
						{
							byte m = data[++i];
							int n = data[++i];
							string code = Encoding.ASCII.GetString(data, i + 1, n);
							i += n;
							printed.Add("BARCODE " + (code.StartsWith("{") && code.Length >= 2 ? code.Substring(2) : code));
							Report("BARCODE " + code);
							break;
						}
						case '(':
						{
							int length = data[i + 2] + data[i + 3] * 256;
							if (data[i + 1] == (byte)'k' && length > 3 && data[i + 5] == 0x50)
							{
								string qr = Encoding.UTF8.GetString(data, i + 7, length - 3);
								printed.Add("QR " + qr);
								Report("QR " + qr);
							}
							i += 3 + length;
							break;
						}
						case '*':
							i += 2 + data[i + 1] * data[i + 2] * 8;
							break;
						default:
							i += 1;
							break;
					}
				}
				else if (b >= 32 || b > 127)
					text.Add(b);
			}
			if (text.Count > 0)
				PrintLine(encoding.GetString(text.ToArray()).TrimEnd());
		}

		#endregion
	}
}
