using System.Globalization;

namespace QuaneRen.MP2003.Globals.CashDesk
{
	/// <summary>
	/// Общие вычисления кассы.
	/// </summary>
	public static class CashDeskHelper
	{
		/// <summary>
		/// Штрих-код чека: торговая площадь (4 цифры), касса (4), смена (6) и системный номер чека (6).
		/// </summary>
		public static string CreateReceiptBarcode(int sareaId, int systemId, int sessId, int systemNumber)
		{
			return string.Format("{0:D4}{1:D4}{2:D6}{3:D6}", sareaId, systemId, sessId, systemNumber);
		}

		/// <summary>
		/// Точка, касса, смена и номер чека из штрихкода чека: CreateReceiptBarcode (20 цифр) или штрихкод чека кассы
		/// Receipt.ReceiptBarcode (14 цифр, без смены: shiftNum - 0). Не штрихкод чека - false.
		/// </summary>
		public static bool TryParseReceiptBarcode(string barcode, out int shopNum, out int cashNum, out int shiftNum, out int checkNum)
		{
			shopNum = cashNum = shiftNum = checkNum = 0;
			if (barcode == null || (barcode.Length != 14 && barcode.Length != 20))
			{
				return false;
			}
			bool withShift = barcode.Length == 20;
			return int.TryParse(barcode.Substring(0, 4), NumberStyles.None, CultureInfo.InvariantCulture, out shopNum)
				&& int.TryParse(barcode.Substring(4, 4), NumberStyles.None, CultureInfo.InvariantCulture, out cashNum)
				&& (!withShift || int.TryParse(barcode.Substring(8, 6), NumberStyles.None, CultureInfo.InvariantCulture, out shiftNum))
				&& int.TryParse(barcode.Substring(withShift ? 14 : 8, 6), NumberStyles.None, CultureInfo.InvariantCulture, out checkNum);
		}
	}
}
