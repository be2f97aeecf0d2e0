// Stand-in for the Caldavex loyalty processing that 071's ClientSDK (DeviceApiClient.SendRequest32) posts to for 070's
// bonus terminal (BonusBankTerminal) and discount module (CaldavexDiscount): one HTTP port of 127.0.0.1, path /<login>/,
// Basic auth of a login and password the user gives (the Auth of the plug-in's XML settings), body an XMLRequest 3.2
// answered by an XMLResponse 3.2 (071's message classes, unsigned: the client checks a signature only where the answer
// carries one). Called operations only:
//   Balance          the card's bonuses (BonusAmount) and its holder (IdentifierData "Person", empty: the client names
//                    the card by its code) - a card read (F2)
//   Calculate        registers the purchase (PurchaseId) of the cheque, with a card or without: no promotions, its lines
//                    come back as sent (no Discount); Balance, AvailableBonusAmount/AvailableAmount: the card's bonuses,
//                    at most the cheque's sum - entering payment; the log names the gift cards its lines sell (gift:N)
//   CancelPurchase   cancels a purchase not confirmed and gives back what its payments wrote off; a purchase confirmed
//                    is WrongOperationStatus - leaving payment, cancelling the receipt
//   Discount         records the purchase's pays (Type, Amount) - printing the receipt; no promotions, no accrual
//   ConfirmPurchase  confirms the purchase - closing the receipt
//   Payment          writes the amount off the card's bonuses (Identifier.Value), spread over the cheque lines in
//                    order (PayAmount by PosID); more than the card holds - E3347, nothing written off
//   AvailableAmount  what the card can pay of the cheque: its bonuses, at most the cheque's sum
//   CancelOperation  gives back what the payment CancelOperationId wrote off (once)
// An unknown card is CardNotFound; an unknown purchase PurchaseNotFound; an operation not known OperationNotFound,
// cancelled twice OperationIsCanceled. A request without the credentials (the client's connection check GET) is
// answered 401.
//   mono bin/CaldavexServer.exe PORT LOGIN PASSWORD   (PORT: the port of the plug-in's Url; 0: a free one) prints
//   "PORT n" and one line a call. Commands on stdin: "bonus CARD ROUBLES", "balance CARD"; an empty line ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Caldavex.Integration.ClientSDK;
using Caldavex.Integration.ClientSDK.Infrastructure;

namespace CaldavexServer
{
	public sealed class CaldavexServer : IDisposable
	{
		class Operation
		{
			public string Card;
			public string Purchase;
			public decimal Amount;
			public bool Canceled;
		}

		class Purchase
		{
			public string Card;
			public bool Confirmed;
			public bool Canceled;
			public List<RequestPay22> Pays;
		}

		readonly object sync = new object();
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, string> logins = new Dictionary<string, string>();
		readonly Dictionary<string, decimal> bonuses = new Dictionary<string, decimal>();
		readonly Dictionary<string, Operation> operations = new Dictionary<string, Operation>();
		readonly Dictionary<string, Purchase> purchases = new Dictionary<string, Purchase>();
		readonly XmlSerializer requestSerializer = new XmlSerializer(typeof(XmlRequest32));
		readonly XmlSerializer responseSerializer = new XmlSerializer(typeof(XmlResponse32));
		long lastTransaction = 5000;

		public readonly int Port;

		public Action<string> Logged = delegate { };

		public CaldavexServer(int port, string login, string password)
		{
			logins[login] = password;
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

		public void SetBonuses(string card, decimal roubles)
		{
			lock (sync)
				bonuses[card] = roubles;
		}

		/// <summary>The card's bonuses (roubles); null for a card not known.</summary>
		public decimal? Balance(string card)
		{
			lock (sync)
			{
				decimal value;
				return bonuses.TryGetValue(card, out value) ? (decimal?)value : null;
			}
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
				try
				{
					string login = Authorized(context.Request);
					if (login == null)
					{
						Logged("401 " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
						context.Response.StatusCode = 401;
						context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"Caldavex\"");
						context.Response.Close();
						continue;
					}
					XmlRequest32 request;
					using (StreamReader reader = new StreamReader(context.Request.InputStream, XmlMessageEncoding.Current))
						request = (XmlRequest32)XmlMessageSerializationHelper.Deserialize(requestSerializer, reader.ReadToEnd());
					XmlResponse32 response;
					lock (sync)
						response = Answer(request);
					byte[] body = XmlMessageEncoding.GetBytes(XmlMessageSerializationHelper.Serialize(responseSerializer, response, true));
					context.Response.ContentType = "text/xml; charset=utf-8";
					context.Response.ContentLength64 = body.Length;
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
				catch (Exception ex)
				{
					Logged("500 " + ex.Message);
					try
					{
						context.Response.StatusCode = 500;
						context.Response.Close();
					}
					catch (Exception)
					{
					}
				}
			}
		}

		/// <summary>The login of the path when the Basic credentials are its; else null.</summary>
		string Authorized(HttpListenerRequest request)
		{
			string header = request.Headers["Authorization"];
			if (header == null || !header.StartsWith("Basic "))
				return null;
			string pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
			int colon = pair.IndexOf(':');
			if (colon < 0)
				return null;
			string login = pair.Substring(0, colon);
			string password;
			if (!logins.TryGetValue(login, out password) || password != pair.Substring(colon + 1))
				return null;
			return request.Url.AbsolutePath.Trim('/') == login ? login : null;
		}

		XmlResponse32 Answer(XmlRequest32 request)
		{
			XmlResponse32 response = new XmlResponse32();
			if (request.PaymentRequests != null && request.PaymentRequests.Count > 0)
			{
				response.PaymentResponses = new List<PaymentResponse30>();
				foreach (PaymentRequest32 payment in request.PaymentRequests)
					response.PaymentResponses.Add(Pay(payment));
			}
			if (request.AvailableAmountRequests != null && request.AvailableAmountRequests.Count > 0)
			{
				response.AvailableAmountResponses = new List<AvailableAmountResponse30>();
				foreach (AvailableAmountRequest30 available in request.AvailableAmountRequests)
					response.AvailableAmountResponses.Add(Available(available));
			}
			if (request.CancelOperationRequests != null && request.CancelOperationRequests.Count > 0)
			{
				response.CancelOperationResponses = new List<CancelOperationResponse30>();
				foreach (CancelOperationRequest30 cancel in request.CancelOperationRequests)
					response.CancelOperationResponses.Add(Cancel(cancel));
			}
			if (request.BalanceRequests != null && request.BalanceRequests.Count > 0)
			{
				response.BalanceResponses = new List<BalanceResponse30>();
				foreach (BalanceRequest balance in request.BalanceRequests)
					response.BalanceResponses.Add(Balance(balance));
			}
			if (request.CalculateRequests != null && request.CalculateRequests.Count > 0)
			{
				response.CalculateResponses = new List<CalculateResponse32>();
				foreach (CalculateRequest32 calculate in request.CalculateRequests)
					response.CalculateResponses.Add(Calculate(calculate));
			}
			if (request.CancelPurchaseRequests != null && request.CancelPurchaseRequests.Count > 0)
			{
				response.CancelPurchaseResponses = new List<CancelPurchaseResponse30>();
				foreach (CancelPurchaseRequest30 cancel in request.CancelPurchaseRequests)
					response.CancelPurchaseResponses.Add(CancelPurchase(cancel));
			}
			if (request.DiscountRequests != null && request.DiscountRequests.Count > 0)
			{
				response.DiscountResponses = new List<DiscountResponse>();
				foreach (DiscountRequest32 discount in request.DiscountRequests)
					response.DiscountResponses.Add(Discount(discount));
			}
			if (request.ConfirmPurchaseRequests != null && request.ConfirmPurchaseRequests.Count > 0)
			{
				response.ConfirmPurchaseResponses = new List<ConfirmPurchaseResponse30>();
				foreach (ConfirmPurchaseRequest30 confirm in request.ConfirmPurchaseRequests)
					response.ConfirmPurchaseResponses.Add(ConfirmPurchase(confirm));
			}
			return response;
		}

		static string CardOf(RequestIdentifier identifier)
		{
			return identifier == null ? null : identifier.Value;
		}

		PaymentResponse30 Pay(PaymentRequest32 request)
		{
			PaymentResponse30 response = new PaymentResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			string card = CardOf(request.Identifier);
			decimal balance;
			if (card == null || !bonuses.TryGetValue(card, out balance))
			{
				response.ErrorCode = ErrorCode.CardNotFound;
				response.ErrorMessage = "Карта не найдена";
			}
			else if (request.Amount <= 0 || request.Amount > balance)
			{
				response.ErrorCode = ErrorCode.E3347;
				response.ErrorMessage = "Недостаточно средств на счёте";
			}
			else
			{
				bonuses[card] = balance - request.Amount;
				operations[request.OperationId] = new Operation { Card = card, Purchase = request.PurchaseId, Amount = request.Amount };
				response.TransactionID = ++lastTransaction;
				response.Amount = request.Amount;
				response.Cheque = new ResponseChequeInfo();
				decimal rest = request.Amount;
				if (request.Cheque != null && request.Cheque.Lines != null)
					foreach (RequestChequeLine line in request.Cheque.Lines)
					{
						decimal part = Math.Min(rest, line.AmountVal ?? 0);
						rest -= part;
						response.Cheque.Lines.Add(new ResponseChequeLine { PosID = line.PosIDVal ?? 0, Amount = line.AmountVal, PayAmount = part });
					}
			}
			Logged("Payment " + card + " " + request.Amount.ToString(CultureInfo.InvariantCulture) + " -> " + (int)response.ErrorCode);
			return response;
		}

		AvailableAmountResponse30 Available(AvailableAmountRequest30 request)
		{
			AvailableAmountResponse30 response = new AvailableAmountResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			string card = CardOf(request.Identifier);
			decimal balance;
			if (card == null || !bonuses.TryGetValue(card, out balance))
			{
				response.ErrorCode = ErrorCode.CardNotFound;
				response.ErrorMessage = "Карта не найдена";
			}
			else
			{
				decimal sum = 0;
				if (request.Cheque != null && request.Cheque.Lines != null)
					foreach (RequestChequeLine line in request.Cheque.Lines)
						sum += line.AmountVal ?? 0;
				response.Amount = Math.Min(balance, sum);
			}
			Logged("AvailableAmount " + card + " -> " + response.Amount.ToString(CultureInfo.InvariantCulture));
			return response;
		}

		CancelOperationResponse30 Cancel(CancelOperationRequest30 request)
		{
			CancelOperationResponse30 response = new CancelOperationResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId, CancelOperationId = request.CancelOperationId };
			Operation operation;
			if (request.CancelOperationId == null || !operations.TryGetValue(request.CancelOperationId, out operation))
			{
				response.ErrorCode = ErrorCode.OperationNotFound;
				response.ErrorMessage = "Операция не найдена";
			}
			else if (operation.Canceled)
			{
				response.ErrorCode = ErrorCode.OperationIsCanceled;
				response.ErrorMessage = "Операция была отменена ранее";
			}
			else
			{
				operation.Canceled = true;
				bonuses[operation.Card] += operation.Amount;
			}
			Logged("CancelOperation " + request.CancelOperationId + " -> " + (int)response.ErrorCode);
			return response;
		}

		static decimal SumOf(RequestChequeInfo cheque)
		{
			decimal sum = 0;
			if (cheque != null && cheque.Lines != null)
				foreach (RequestChequeLine line in cheque.Lines)
					sum += line.AmountVal ?? 0;
			return sum;
		}

		BalanceResponse30 Balance(BalanceRequest request)
		{
			BalanceResponse30 response = new BalanceResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			string card = CardOf(request.Identifier);
			decimal balance;
			if (card == null || !bonuses.TryGetValue(card, out balance))
			{
				response.ErrorCode = ErrorCode.CardNotFound;
				response.ErrorMessage = "Карта не найдена";
			}
			else
			{
				response.BonusAmount = balance;
				response.IdentifierData = new ItemData[] { new ItemData { Name = "Person" } };
			}
			Logged("Balance " + card + " -> " + (int)response.ErrorCode);
			return response;
		}

		CalculateResponse32 Calculate(CalculateRequest32 request)
		{
			CalculateResponse32 response = new CalculateResponse32 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			string card = CardOf(request.Identifier);
			string gifts = "";
			decimal balance = 0;
			if (card != null && !bonuses.TryGetValue(card, out balance))
			{
				response.ErrorCode = ErrorCode.CardNotFound;
				response.ErrorMessage = "Карта не найдена";
			}
			else if (request.PurchaseId == null || purchases.ContainsKey(request.PurchaseId))
			{
				response.ErrorCode = ErrorCode.NotUniquePurchaseID;
				response.ErrorMessage = "Покупка с таким идентификатором уже есть";
			}
			else
			{
				purchases[request.PurchaseId] = new Purchase { Card = card };
				response.TransactionID = ++lastTransaction;
				response.Cheque = new ResponseChequeInfo();
				if (request.Cheque != null && request.Cheque.Lines != null)
					foreach (RequestChequeLine line in request.Cheque.Lines)
					{
						response.Cheque.Lines.Add(new ResponseChequeLine { PosID = line.PosIDVal ?? 0, Amount = line.AmountVal, Quantity = line.QuantityVal ?? 0, Barcode = line.Barcode, GoodsId = line.GoodsId });
						if (line.Params != null)
							foreach (RequestAdditionalParam param in line.Params.ParamsList)
								if (param.Name == "GiftCertificateIdentifier")
									gifts += " gift:" + param.Value;
					}
				if (card != null)
				{
					response.Balance = balance;
					response.AvailableBonusAmount = Math.Min(balance, SumOf(request.Cheque));
					response.AvailableAmount = response.AvailableBonusAmount;
				}
			}
			Logged("Calculate " + request.PurchaseId + " " + card + gifts + " " + SumOf(request.Cheque).ToString(CultureInfo.InvariantCulture) + " -> " + (int)response.ErrorCode);
			return response;
		}

		CancelPurchaseResponse30 CancelPurchase(CancelPurchaseRequest30 request)
		{
			CancelPurchaseResponse30 response = new CancelPurchaseResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			Purchase purchase;
			if (request.PurchaseId == null || !purchases.TryGetValue(request.PurchaseId, out purchase))
			{
				response.ErrorCode = ErrorCode.PurchaseNotFound;
				response.ErrorMessage = "Покупка не найдена";
			}
			else if (purchase.Confirmed || purchase.Canceled)
			{
				response.ErrorCode = ErrorCode.WrongOperationStatus;
				response.ErrorMessage = purchase.Confirmed ? "Покупка подтверждена" : "Покупка отменена ранее";
			}
			else
			{
				purchase.Canceled = true;
				foreach (Operation operation in operations.Values)
					if (operation.Purchase == request.PurchaseId && !operation.Canceled)
					{
						operation.Canceled = true;
						bonuses[operation.Card] += operation.Amount;
					}
			}
			Logged("CancelPurchase " + request.PurchaseId + " -> " + (int)response.ErrorCode);
			return response;
		}

		DiscountResponse Discount(DiscountRequest32 request)
		{
			DiscountResponse response = new DiscountResponse { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			Purchase purchase;
			StringBuilder pays = new StringBuilder();
			if (request.PurchaseId == null || !purchases.TryGetValue(request.PurchaseId, out purchase))
			{
				response.ErrorCode = ErrorCode.PurchaseNotFound;
				response.ErrorMessage = "Покупка не найдена";
			}
			else if (purchase.Confirmed || purchase.Canceled)
			{
				response.ErrorCode = ErrorCode.WrongOperationStatus;
				response.ErrorMessage = purchase.Confirmed ? "Покупка подтверждена" : "Покупка отменена";
			}
			else
			{
				purchase.Pays = request.PaysSerialized ?? new List<RequestPay22>();
				foreach (RequestPay22 pay in purchase.Pays)
					pays.Append(" " + pay.Type + ":" + (pay.AmountVal ?? 0).ToString(CultureInfo.InvariantCulture));
				response.TransactionID = ++lastTransaction;
				response.Cheque = new ResponseChequeInfo();
			}
			Logged("Discount " + request.PurchaseId + " " + CardOf(request.Identifier) + pays + " -> " + (int)response.ErrorCode);
			return response;
		}

		ConfirmPurchaseResponse30 ConfirmPurchase(ConfirmPurchaseRequest30 request)
		{
			ConfirmPurchaseResponse30 response = new ConfirmPurchaseResponse30 { OperationID = request.OperationId, DeviceLogicalID = request.DeviceLogicalId };
			Purchase purchase;
			if (request.PurchaseId == null || !purchases.TryGetValue(request.PurchaseId, out purchase))
			{
				response.ErrorCode = ErrorCode.PurchaseNotFound;
				response.ErrorMessage = "Покупка не найдена";
			}
			else if (purchase.Canceled)
			{
				response.ErrorCode = ErrorCode.WrongOperationStatus;
				response.ErrorMessage = "Покупка отменена";
			}
			else
				purchase.Confirmed = true;
			Logged("ConfirmPurchase " + request.PurchaseId + " -> " + (int)response.ErrorCode);
			return response;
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
			if (args.Length < 3)
			{
				Console.WriteLine("CaldavexServer PORT LOGIN PASSWORD");
				return;
			}
			CaldavexServer server = new CaldavexServer(int.Parse(args[0]), args[1], args[2]);
			server.Logged = Console.WriteLine;
			Console.WriteLine("PORT " + server.Port);
			string line;
			while (!string.IsNullOrEmpty(line = Console.ReadLine()))
			{
				string[] words = line.Split(' ');
				if (words[0] == "bonus" && words.Length == 3)
					server.SetBonuses(words[1], decimal.Parse(words[2], CultureInfo.InvariantCulture));
				else if (words[0] == "balance" && words.Length == 2)
					Console.WriteLine("BALANCE " + words[1] + " " + server.Balance(words[1]));
				else
					Console.WriteLine("? bonus CARD ROUBLES | balance CARD");
			}
			server.Dispose();
		}
	}
}
