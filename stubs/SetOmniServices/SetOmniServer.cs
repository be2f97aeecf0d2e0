// Stand-in for the SetRetail SOAP services that 046's clients call (SOAP 1.1, document/literal, namespace
// http://processing.cards.crystals.ru/, elements of the operation unqualified), all on one HTTP port of 127.0.0.1 and
// any path (the plug-in's configuration gives the three addresses):
//   gift cards:  getPresentCardInformation(cardNumber) -> status, balance (kopecks); redeemPresentCard(cardNumber, amount,
//                purchase) takes the amount off; undoUsePresentCard(cardNumber, purchase) gives back what that purchase
//                took (a purchase is its shop, cash desk, check number and time: the till's receipt barcode has no shift)
//   cards:       getCardInformationByNumber(cardNumber) -> the card and its MONEY bonus account (roubles, free part)
//   purchases:   init; doProcessPurchase(purchase, pending) writes off up to the card's free bonuses (line by line, as
//                negative bonuses of the positions), the transaction pending; rollbackPendingTransaction(id) and
//                doReturnPurchase(id) give them back
// A refusal is a SOAP fault (HTTP 500) with its reason; a purchase beyond the bonuses is answered operation "decline".
//   mono bin/SetOmniServices.exe [PORT]   (0 or none: a free port) prints "PORT n" and one line a call.
// Commands on stdin: "gift NUMBER KOPECKS [blocked|used]", "bonus CARD ROUBLES", "balance NUMBER"; an empty line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SetOmniServices
{
	public sealed class SetOmniServer : IDisposable
	{
		public const string Ns = "http://processing.cards.crystals.ru/";
		const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";

		class GiftCard
		{
			public long Balance;
			public string Status = "Active";
		}

		class Redemption
		{
			public string Card;
			public string Purchase;
			public long Amount;
		}

		class Transaction
		{
			public string Card;
			public decimal Bonus;
			public bool Pending;
		}

		readonly object sync = new object();
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, GiftCard> giftCards = new Dictionary<string, GiftCard>();
		readonly List<Redemption> redemptions = new List<Redemption>();
		readonly Dictionary<string, decimal> bonuses = new Dictionary<string, decimal>();
		readonly Dictionary<long, Transaction> transactions = new Dictionary<long, Transaction>();
		long lastTransaction = 1000;

		public readonly int Port;

		public Action<string> Logged = delegate { };

		public SetOmniServer(int port)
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

		public void SetGiftCard(string number, long kopecks, string status)
		{
			lock (sync)
				giftCards[number] = new GiftCard { Balance = kopecks, Status = status ?? "Active" };
		}

		public void SetBonuses(string card, decimal roubles)
		{
			lock (sync)
				bonuses[card] = roubles;
		}

		/// <summary>A gift card's balance (kopecks), or a card's free bonuses (kopecks); null for none.</summary>
		public long? Balance(string number)
		{
			lock (sync)
			{
				GiftCard gift;
				if (giftCards.TryGetValue(number, out gift))
					return gift.Balance;
				return bonuses.ContainsKey(number) ? (long?)(long)(FreeBonuses(number) * 100) : null;
			}
		}

		decimal FreeBonuses(string card)
		{
			decimal free = bonuses[card];
			foreach (Transaction t in transactions.Values)
				if (t.Card == card)
					free -= t.Bonus;
			return free;
		}

		void Serve()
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
				string operation = "?";
				int status = 200;
				string body;
				try
				{
					XDocument request;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
						request = XDocument.Parse(reader.ReadToEnd());
					XElement call = request.Root.Element(XName.Get("Body", SoapNs)).Elements().First();
					operation = call.Name.LocalName;
					string result;
					lock (sync)
						result = Answer(operation, call);
					// the operation's own elements are unqualified
					body = "<ns2:" + operation + "Response xmlns:ns2=\"" + Ns + "\">" + result + "</ns2:" + operation + "Response>";
				}
				catch (Exception ex)
				{
					status = 500;
					body = "<soap:Fault><faultcode>soap:Server</faultcode><faultstring>" + SecurityElement.Escape(ex.Message) + "</faultstring></soap:Fault>";
				}
				Logged(operation + " " + status);
				byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"" + SoapNs + "\"><soap:Body>"
					+ body + "</soap:Body></soap:Envelope>");
				context.Response.StatusCode = status;
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.ContentLength64 = bytes.Length;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		static string Value(XElement parent, string name)
		{
			XElement e = parent.Element(name);
			return e == null ? null : e.Value;
		}

		static string Money(decimal value)
		{
			return value.ToString("0.00", CultureInfo.InvariantCulture);
		}

		/// <summary>A gift-card purchase as the service keys it.</summary>
		static string PurchaseKey(XElement purchase)
		{
			DateTime created = DateTime.Parse(Value(purchase, "createDate"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			return Value(purchase, "shopNum") + "/" + Value(purchase, "cashNum") + "/" + Value(purchase, "checkNum") + "/"
				+ created.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
		}

		string Answer(string operation, XElement call)
		{
			string card = Value(call, "cardNumber");
			GiftCard gift;
			switch (operation)
			{
				case "getPresentCardInformation":
					if (!giftCards.TryGetValue(card, out gift))
						return string.Empty;
					return "<return><status>" + gift.Status + "</status><balance>" + gift.Balance + "</balance></return>";
				case "redeemPresentCard":
				{
					if (!giftCards.TryGetValue(card, out gift) || gift.Status != "Active")
						throw new InvalidOperationException("Подарочная карта " + card + " не активна");
					long amount = long.Parse(Value(call, "amount"), CultureInfo.InvariantCulture);
					if (amount <= 0 || amount > gift.Balance)
						throw new InvalidOperationException("Недостаточно средств на карте " + card);
					gift.Balance -= amount;
					redemptions.Add(new Redemption { Card = card, Purchase = PurchaseKey(call.Element("purchase")), Amount = amount });
					return string.Empty;
				}
				case "undoUsePresentCard":
				{
					string key = PurchaseKey(call.Element("purchase"));
					Redemption redemption = redemptions.Find(r => r.Card == card && r.Purchase == key);
					if (redemption == null)
						throw new InvalidOperationException("Списание по карте " + card + " в покупке " + key + " не найдено");
					redemptions.Remove(redemption);
					giftCards[card].Balance += redemption.Amount;
					return string.Empty;
				}
				case "getCardInformationByNumber":
					if (!bonuses.ContainsKey(card))
						return string.Empty;
					return "<return><cardVO><number>" + SecurityElement.Escape(card) + "</number><blocked>false</blocked><deleted>false</deleted>"
						+ "<status>Active</status><statusDescription>Активна</statusDescription></cardVO><bonusAccounts><balance>"
						+ Money(FreeBonuses(card)) + "</balance><bonusAccountsTypeVO><accountsType>MONEY</accountsType>"
						+ "<bonusAccountsTypeName>Бонусы</bonusAccountsTypeName></bonusAccountsTypeVO><enabled>true</enabled></bonusAccounts></return>";
				case "init":
					return string.Empty;
				case "doProcessPurchase":
					return ProcessPurchase(call.Element("purchase"));
				case "rollbackPendingTransaction":
				case "doReturnPurchase":
				{
					long id = long.Parse(Value(operation == "doReturnPurchase" ? call.Element("returnPurchase") : call, "id"), CultureInfo.InvariantCulture);
					Transaction transaction;
					if (!transactions.TryGetValue(id, out transaction) || transaction.Pending != (operation == "rollbackPendingTransaction"))
						return "<return>false</return>";
					transactions.Remove(id);
					return "<return>true</return>";
				}
				default:
					throw new InvalidOperationException("Нет операции " + operation);
			}
		}

		string ProcessPurchase(XElement purchase)
		{
			long id = ++lastTransaction;
			XElement discountCard = purchase.Element("discountCard");
			string card = discountCard == null ? null : Value(discountCard, "cardNumber");
			decimal wanted = discountCard == null ? 0 : decimal.Parse(Value(discountCard, "amountToWriteoff") ?? "0", CultureInfo.InvariantCulture);
			if (card != null && (!bonuses.ContainsKey(card) || FreeBonuses(card) < wanted))
				return "<return><advertise><operation>decline</operation><reason>Недостаточно бонусов на карте " + SecurityElement.Escape(card)
					+ "</reason></advertise></return>";
			StringBuilder positions = new StringBuilder();
			StringBuilder bonus = new StringBuilder();
			decimal left = wanted;
			foreach (XElement position in purchase.Elements("position"))
			{
				long order = long.Parse(Value(position, "order"), CultureInfo.InvariantCulture);
				decimal amount = decimal.Parse(Value(position, "amount"), CultureInfo.InvariantCulture);
				long posId = 100 + order;
				positions.Append("<position><id>" + posId + "</id><goodsCode>" + SecurityElement.Escape(Value(position, "goodsCode")) + "</goodsCode><order>"
					+ order + "</order><amount>" + Money(amount) + "</amount></position>");
				decimal off = Math.Min(left, amount);
				if (off > 0)
				{
					bonus.Append("<bonusPosition><posID>" + posId + "</posID><bonusValue>-" + Money(off) + "</bonusValue></bonusPosition>");
					left -= off;
				}
			}
			transactions[id] = new Transaction { Card = card, Bonus = wanted - left, Pending = true };
			return "<return><id>" + id + "</id>" + positions + "<advertise><operation>accept</operation>"
				+ (bonus.Length > 0 ? "<bonus>" + bonus + "</bonus>" : string.Empty) + "</advertise></return>";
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
			SetOmniServer server = new SetOmniServer(args.Length > 0 ? int.Parse(args[0]) : 0);
			server.Logged = Console.WriteLine;
			Console.WriteLine("PORT " + server.Port);
			string line;
			while (!string.IsNullOrEmpty(line = Console.ReadLine()))
			{
				string[] words = line.Split(' ');
				if (words[0] == "gift" && words.Length >= 3)
					server.SetGiftCard(words[1], long.Parse(words[2]), words.Length > 3 ? (words[3] == "blocked" ? "Blocked" : "Used") : "Active");
				else if (words[0] == "bonus" && words.Length == 3)
					server.SetBonuses(words[1], decimal.Parse(words[2], CultureInfo.InvariantCulture));
				else if (words[0] == "balance" && words.Length == 2)
					Console.WriteLine("BALANCE " + words[1] + " " + server.Balance(words[1]));
				else
					Console.WriteLine("? gift NUMBER KOPECKS [blocked|used] | bonus CARD ROUBLES | balance NUMBER");
			}
			server.Dispose();
		}
	}
}
