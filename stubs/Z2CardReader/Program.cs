using System;
using System.Text;

namespace StandIns
{
	/// <summary>
	/// Stands in for a Z2 proximity card reader on a serial port: each card held to it is sent as one
	/// text line ending in CR LF, in the reader's format for the card's kind.
	/// Usage: mono Z2CardReader.exe - prints "PORT /dev/pts/N" (open the driver on that path), then
	/// reads cards from standard input, one a line:
	///   mifare 0A0B0C0D            -> Mifare[0A0B0C0D]
	///   em 0F00 123 45678          -> Em-Marine[0F00] 123,45678   (family code, site code, card code)
	///   hid 123,45678              -> HID 123,45678               (site code, card code)
	///   line any text              -> the text as it is
	/// and prints "SENT line" for each. Ends on an empty line or end of standard input.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			using (PseudoTerminal pty = new PseudoTerminal())
			{
				Console.WriteLine("PORT " + pty.Path);
				string input;
				while ((input = Console.ReadLine()) != null && input.Length > 0)
				{
					string card = Format(input.Trim());
					if (card == null)
					{
						Console.WriteLine("ERROR unknown card: " + input);
						continue;
					}
					pty.Write(Encoding.ASCII.GetBytes(card + "\r\n"));
					Console.WriteLine("SENT " + card);
				}
			}
		}

		private static string Format(string input)
		{
			string[] parts = input.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			switch (parts[0].ToLowerInvariant())
			{
				case "mifare":
					return parts.Length == 2 ? "Mifare[" + parts[1].ToUpperInvariant() + "]" : null;
				case "em":
					if (parts.Length != 4)
						return null;
					return "Em-Marine[" + parts[1].ToUpperInvariant() + "] " + int.Parse(parts[2]).ToString("000")
						+ "," + int.Parse(parts[3]).ToString("00000");
				case "hid":
					return parts.Length == 2 ? "HID " + parts[1] : null;
				case "line":
					return input.Substring(4).TrimStart();
				default:
					return null;
			}
		}
	}
}
