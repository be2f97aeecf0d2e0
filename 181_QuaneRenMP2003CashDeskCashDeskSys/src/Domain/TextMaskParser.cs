using System.Collections.Generic;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>Строка текста сообщения после подстановки тегов.</summary>
	public class MaskStringInfo
	{
		public MaskStringInfo(string text, bool isBarcode)
		{
			Text = text;
			IsBarcode = isBarcode;
		}

		public string Text { get; private set; }

		/// <summary>Строка - данные штрих-кода (в маске - &lt;barcode&gt;...&lt;/barcode&gt;).</summary>
		public bool IsBarcode { get; private set; }
	}

	/// <summary>
	/// Маска текста сообщения службы сообщений: строки с тегами {Имя}, которые заменяются значениями
	/// (нет значения - пусто); строка &lt;barcode&gt;данные&lt;/barcode&gt; - штрих-код.
	/// </summary>
	public class TextMaskParser
	{
		private const string BarcodeOpen = "<barcode>";
		private const string BarcodeClose = "</barcode>";
		private readonly string mask;

		public TextMaskParser(string mask)
		{
			this.mask = mask ?? string.Empty;
		}

		public List<MaskStringInfo> GetStringsInfo(Dictionary<string, string> tags)
		{
			List<MaskStringInfo> result = new List<MaskStringInfo>();
			foreach (string line in mask.Replace("\r\n", "\n").Split('\n'))
			{
				string text = Substitute(line, tags);
				string trimmed = text.Trim();
				if (trimmed.StartsWith(BarcodeOpen) && trimmed.EndsWith(BarcodeClose))
				{
					result.Add(new MaskStringInfo(trimmed.Substring(BarcodeOpen.Length, trimmed.Length - BarcodeOpen.Length - BarcodeClose.Length), true));
				}
				else
				{
					result.Add(new MaskStringInfo(text, false));
				}
			}
			return result;
		}

		private static string Substitute(string line, Dictionary<string, string> tags)
		{
			System.Text.StringBuilder result = new System.Text.StringBuilder();
			int pos = 0;
			while (pos < line.Length)
			{
				int open = line.IndexOf('{', pos);
				int close = open >= 0 ? line.IndexOf('}', open + 1) : -1;
				if (open < 0 || close < 0)
				{
					result.Append(line.Substring(pos));
					break;
				}
				result.Append(line.Substring(pos, open - pos));
				string name = line.Substring(open + 1, close - open - 1);
				string value;
				if (tags != null && tags.TryGetValue(name, out value))
					result.Append(value);
				pos = close + 1;
			}
			return result.ToString();
		}
	}

	public partial class CurrencyInfo
	{
		public int CurrencyId { get; set; }

		public string CurrencyName { get; set; }
	}

	public partial class CardPaymentParameters
	{
		/// <summary>Карта оплаты по параметрам платежа терминала (нет - null).</summary>
		public static implicit operator CardPaymentParameters(PaymentParameters parameters)
		{
			if (parameters == null)
				return null;
			return new CardPaymentParameters { CardNumber = parameters.CardNumber, MFO = parameters.MFO };
		}
	}
}
