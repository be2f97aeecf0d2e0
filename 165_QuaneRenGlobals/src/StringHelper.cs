using System;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Проверки строк, вводимых пользователем.
	/// </summary>
	public sealed class StringHelper
	{
		private StringHelper()
		{
		}

		/// <summary>
		/// Строка непустая и состоит только из десятичных цифр 0-9 (без знака и пробелов).
		/// </summary>
		public static bool IsNumeric(string value)
		{
			if (value == null || value.Length == 0)
			{
				return false;
			}
			foreach (char c in value)
			{
				if (c < '0' || c > '9')
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Строка - адрес IPv4 вида a.b.c.d, где каждая часть - число 0-255
		/// из не более чем трёх цифр.
		/// </summary>
		public static bool ValidateIP4(string address)
		{
			if (address == null)
			{
				return false;
			}
			string[] parts = address.Split('.');
			if (parts.Length != 4)
			{
				return false;
			}
			foreach (string part in parts)
			{
				if (part.Length == 0 || part.Length > 3 || !IsNumeric(part))
				{
					return false;
				}
				if (Int32.Parse(part) > 255)
				{
					return false;
				}
			}
			return true;
		}
	}
}
