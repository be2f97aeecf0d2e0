/*
 * Writes money amounts out in Ukrainian words for printed reports. MoneyConverter splits the
 * absolute amount into whole units and cents, then has DigitUa spell the whole part and choose
 * each noun's plural form. The cents are added as two digits, a minus word is prefixed for
 * negative amounts, and the first letter is capitalized. CurrencyDescription supplies the nouns
 * and their gender.
 */
using System;
using System.Text;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.DocManager.Reports
{
	/// <summary>
	/// Названия денежной единицы и её сотой части в трёх формах (1, 2-4, 5 и больше) и их род.
	/// </summary>
	internal class CurrencyDescription
	{
		/// <summary>
		/// Each name array is indexed by DigitUa.Form: 0 for one, 1 for two to four, 2 for five and
		/// up.
		/// </summary>
		public static readonly CurrencyDescription UAH = new CurrencyDescription(
			new string[] { "гривня", "гривні", "гривень" }, true,
			new string[] { "копійка", "копійки", "копійок" }, true);

		internal readonly string[] Names;
		internal readonly bool Feminine;
		internal readonly string[] CentNames;
		internal readonly bool CentFeminine;

		public CurrencyDescription(string[] names, bool feminine, string[] centNames, bool centFeminine)
		{
			Names = names;
			Feminine = feminine;
			CentNames = centNames;
			CentFeminine = centFeminine;
		}
	}

	/// <summary>
	/// Числа прописью по-украински.
	/// </summary>
	internal class DigitUa
	{
		static readonly string[] units = { "", "один", "два", "три", "чотири", "п'ять", "шість", "сім", "вісім", "дев'ять" };
		static readonly string[] unitsF = { "", "одна", "дві", "три", "чотири", "п'ять", "шість", "сім", "вісім", "дев'ять" };
		static readonly string[] teens = { "десять", "одинадцять", "дванадцять", "тринадцять", "чотирнадцять", "п'ятнадцять",
			"шістнадцять", "сімнадцять", "вісімнадцять", "дев'ятнадцять" };
		static readonly string[] tens = { "", "", "двадцять", "тридцять", "сорок", "п'ятдесят", "шістдесят", "сімдесят", "вісімдесят", "дев'яносто" };
		static readonly string[] hundreds = { "", "сто", "двісті", "триста", "чотириста", "п'ятсот", "шістсот", "сімсот", "вісімсот", "дев'ятсот" };
		static readonly string[][] groups = {
			new string[] { "тисяча", "тисячі", "тисяч" },
			new string[] { "мільйон", "мільйони", "мільйонів" },
			new string[] { "мільярд", "мільярди", "мільярдів" } };

		/// <summary>Форма слова для числа: 0 - один, 1 - два-чотири, 2 - п'ять і більше.</summary>
		public int Form(long n)
		{
			long n100 = n % 100, n10 = n % 10;
			// Examples: 12 and 112 give 2 because 11-19 always take the many form; 21 gives 0, 23
			// gives 1, and 25 and 120 give 2.
			if (n100 >= 11 && n100 <= 19) return 2;
			if (n10 == 1) return 0;
			if (n10 >= 2 && n10 <= 4) return 1;
			return 2;
		}

		/// <summary>Число прописью; feminine - в жіночому роді.</summary>
		public string Spell(long n, bool feminine)
		{
			if (n == 0)
				return "нуль";
			StringBuilder sb = new StringBuilder();
			// Splits the number into triads, largest first: 2021 becomes [0, 0, 2, 21].
			long[] parts = { n / 1000000000 % 1000, n / 1000000 % 1000, n / 1000 % 1000, n % 1000 };
			for (int i = 0; i < 4; i++)
			{
				if (parts[i] == 0) continue;
				// Thousands are always feminine (одна тисяча, дві тисячі) and higher groups
				// masculine; the last triad follows the caller's flag.
				bool fem = i == 2 ? true : (i == 3 ? feminine : false);
				Append(sb, Triad((int)parts[i], fem));
				if (i < 3)
					Append(sb, groups[2 - i][Form(parts[i])]);
			}
			return sb.ToString();
		}

		string Triad(int n, bool feminine)
		{
			StringBuilder sb = new StringBuilder();
			Append(sb, hundreds[n / 100]);
			int r = n % 100;
			// Ten to nineteen are single words, so tens and units are combined only outside that
			// range.
			if (r >= 10 && r <= 19)
				Append(sb, teens[r - 10]);
			else
			{
				Append(sb, tens[r / 10]);
				Append(sb, (feminine ? unitsF : units)[r % 10]);
			}
			return sb.ToString();
		}

		static void Append(StringBuilder sb, string word)
		{
			// Empty table entries for zero tens or units are skipped, so no double spaces appear.
			if (word.Length == 0) return;
			if (sb.Length > 0) sb.Append(' ');
			sb.Append(word);
		}
	}

	/// <summary>
	/// Сумма прописью: целая часть словами, копейки цифрами ("сто двадцять гривень 50 копійок").
	/// </summary>
	internal class MoneyConverter
	{
		private readonly DigitUa digits;

		public MoneyConverter(DigitUa digits)
		{
			this.digits = digits;
		}

		public string Spell(Money money, CurrencyDescription currency)
		{
			decimal value = Math.Abs(money.DecimalAmount);
			long whole = (long)Math.Floor(value);
			int cents = (int)Math.Round((value - whole) * 100);
			// For -120.50 the whole part is 120 and cents 50, and Form gives 2 for both: сто
			// двадцять гривень 50 копійок. Cents below ten print as 05.
			string text = string.Format("{0} {1} {2:00} {3}", digits.Spell(whole, currency.Feminine),
				currency.Names[digits.Form(whole)], cents, currency.CentNames[digits.Form(cents)]);
			if (money.DecimalAmount < 0)
				text = "мінус " + text;
			// The minus word is added before capitalizing, giving Мінус сто двадцять ...
			return char.ToUpper(text[0]) + text.Substring(1);
		}
	}
}
