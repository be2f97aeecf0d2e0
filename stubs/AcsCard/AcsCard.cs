// Stand-in for the ESB ACS COM server (ProgID "ESB.AcsCard") that 031's BankTerminal and IntegralDiscount call
// through Garnetia.CP.EsbClient.IAcsCardPay / IAcsCardInfo. It is a library put beside the program (the driver finds
// the class by its [ProgId]); its accounts are the lines of AcsCard.txt beside AcsCard.dll, which the user edits:
//   card CODE WAGES CERT GROUP   a pass: balance on the wages account (LockZ), on the certificate account (LockCert),
//                                its payment group (GetPaymentGroup)
//   offline                      while present, MakePayment fails ("Нет связи с сервером ЕСБ")
// A lock (amount > 0 a payment, < 0 a refund) is written as "lock ID CODE Z|CERT AMOUNT"; MakePayment posts it to the
// balance and removes the line. A payment beyond the balance less the pending locks is declined.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Garnetia.CP.EsbClient;

namespace AcsCard
{
	[ComVisible(true)]
	[ProgId("ESB.AcsCard")]
	[ClassInterface(ClassInterfaceType.None)]
	public class AcsCard : IAcsCardPay, IAcsCardInfo
	{
		private static readonly object Sync = new object();

		/// <summary>The accounts file beside this library.</summary>
		public static string StateFile
		{
			get { return Path.Combine(Path.GetDirectoryName(typeof(AcsCard).Assembly.Location), "AcsCard.txt"); }
		}

		public bool LockZ(string cardId, double amount, out string paymentId, out string error)
		{
			return Lock(cardId, amount, "Z", out paymentId, out error);
		}

		public bool LockCert(string cardId, double amount, out string paymentId, out string error)
		{
			return Lock(cardId, amount, "CERT", out paymentId, out error);
		}

		public bool MakePayment(string cardId, string id, out string info, out string error)
		{
			info = null;
			lock (Sync)
			{
				List<string> lines = Read();
				if (lines.Exists(l => l.Trim() == "offline"))
				{
					error = "Нет связи с сервером ЕСБ";
					return false;
				}
				int lockIndex = lines.FindIndex(l => Field(l, 0) == "lock" && Field(l, 1) == id);
				if (lockIndex < 0 || Field(lines[lockIndex], 2) != cardId)
				{
					error = "Блокировка " + id + " не найдена";
					return false;
				}
				string account = Field(lines[lockIndex], 3);
				decimal amount = decimal.Parse(Field(lines[lockIndex], 4), CultureInfo.InvariantCulture);
				int cardIndex = FindCard(lines, cardId);
				string[] card = lines[cardIndex].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				int column = account == "Z" ? 2 : 3;
				decimal balance = decimal.Parse(card[column], CultureInfo.InvariantCulture) - amount;
				card[column] = balance.ToString(CultureInfo.InvariantCulture);
				lines[cardIndex] = string.Join(" ", card);
				lines.RemoveAt(lockIndex);
				Write(lines);
				info = (amount >= 0 ? "ОПЛАТА ПО ПРОПУСКУ" : "ВОЗВРАТ ПО ПРОПУСКУ") + "\r\n\r\nПропуск: " + cardId
					+ "\r\nОперация: " + id + "\r\nСумма: " + Math.Abs(amount).ToString("0.00", CultureInfo.InvariantCulture)
					+ "\r\nОстаток: " + balance.ToString("0.00", CultureInfo.InvariantCulture) + "\r\n";
				error = null;
				return true;
			}
		}

		public bool GetPaymentGroup(string cardId, out long groupId, out string error)
		{
			groupId = 0;
			lock (Sync)
			{
				List<string> lines = Read();
				int cardIndex = FindCard(lines, cardId);
				if (cardIndex < 0)
				{
					error = "Пропуск не найден";
					return false;
				}
				groupId = long.Parse(Field(lines[cardIndex], 4), CultureInfo.InvariantCulture);
				error = null;
				return true;
			}
		}

		public void Dispose()
		{
		}

		private static bool Lock(string cardId, double amount, string account, out string paymentId, out string error)
		{
			paymentId = null;
			lock (Sync)
			{
				List<string> lines = Read();
				int cardIndex = FindCard(lines, cardId);
				if (cardIndex < 0)
				{
					error = "Пропуск не найден";
					return false;
				}
				decimal sum = Math.Round((decimal)amount, 2);
				decimal available = decimal.Parse(Field(lines[cardIndex], account == "Z" ? 2 : 3), CultureInfo.InvariantCulture);
				foreach (string line in lines)
				{
					if (Field(line, 0) == "lock" && Field(line, 2) == cardId && Field(line, 3) == account)
						available -= decimal.Parse(Field(line, 4), CultureInfo.InvariantCulture);
				}
				if (sum > 0 && sum > available)
				{
					error = "Недостаточно средств: доступно " + available.ToString("0.00", CultureInfo.InvariantCulture);
					return false;
				}
				paymentId = Guid.NewGuid().ToString("N").Substring(0, 12);
				lines.Add("lock " + paymentId + " " + cardId + " " + account + " " + sum.ToString(CultureInfo.InvariantCulture));
				Write(lines);
				error = null;
				return true;
			}
		}

		private static int FindCard(List<string> lines, string cardId)
		{
			return lines.FindIndex(l => Field(l, 0) == "card" && Field(l, 1) == cardId);
		}

		private static string Field(string line, int index)
		{
			string[] fields = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			return index < fields.Length ? fields[index] : string.Empty;
		}

		private static List<string> Read()
		{
			return File.Exists(StateFile) ? new List<string>(File.ReadAllLines(StateFile, Encoding.UTF8)) : new List<string>();
		}

		private static void Write(List<string> lines)
		{
			File.WriteAllLines(StateFile, lines.ToArray(), Encoding.UTF8);
		}
	}
}
