using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>Строка маски с подставленными значениями тегов.</summary>
	public class MaskStringInfo
	{
		public MaskStringInfo(string text, bool isBarcode)
		{
			Text = text;
			IsBarcode = isBarcode;
		}

		public string Text { get; private set; }

		/// <summary>Строка - штрих-код (печатается, а не выводится текстом).</summary>
		public bool IsBarcode { get; private set; }
	}

	/// <summary>
	/// Маска сообщения сервиса сообщений кассы: строки текста с тегами {Имя} (или [Имя]), блоки
	/// &lt;mask ...&gt;...&lt;/mask&gt;; строка &lt;barcode&gt;...&lt;/barcode&gt; - штрих-код.
	/// </summary>
	public class TextMaskParser
	{
		private static readonly Regex MaskTag = new Regex(@"</?mask[^>]*>", RegexOptions.IgnoreCase);
		private static readonly Regex Barcode = new Regex(@"^\s*<barcode>(.*)</barcode>\s*$", RegexOptions.IgnoreCase);
		private static readonly Regex Tag = new Regex(@"\{(\w+)\}|\[(\w+)\]");

		private readonly string mask;

		public TextMaskParser(string mask)
		{
			this.mask = mask ?? string.Empty;
		}

		/// <summary>
		/// Строки маски с значениями тегов tags; тег без значения остаётся как есть. Пустые строки опускаются.
		/// </summary>
		public MaskStringInfo[] GetStringsInfo(Dictionary<string, string> tags)
		{
			List<MaskStringInfo> result = new List<MaskStringInfo>();
			string text = MaskTag.Replace(mask, string.Empty).Replace("\r\n", "\n");
			foreach (string line in text.Split('\n'))
			{
				string value = Tag.Replace(line, delegate(Match m)
				{
					string name = m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
					string tagValue;
					return tags != null && tags.TryGetValue(name, out tagValue) ? tagValue : m.Value;
				});
				if (value.Trim().Length == 0)
				{
					continue;
				}
				Match barcode = Barcode.Match(value);
				result.Add(barcode.Success ? new MaskStringInfo(barcode.Groups[1].Value.Trim(), true) : new MaskStringInfo(value, false));
			}
			return result.ToArray();
		}
	}
}
