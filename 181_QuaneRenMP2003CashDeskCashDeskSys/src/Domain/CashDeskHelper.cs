using System.Globalization;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Разбор штрихкода чека (Receipt.ReceiptBarcode: торговая точка 4 цифры, касса 4, номер чека 6).
	/// </summary>
	public static class CashDeskHelper
	{
		/// <summary>
		/// Точка, касса и номер чека из штрихкода; смены в штрихкоде нет (shiftNum - 0). Не штрихкод чека - false.
		/// </summary>
		public static bool TryParseReceiptBarcode(string barcode, out int shopNum, out int cashNum, out int shiftNum, out int checkNum)
		{
			shopNum = cashNum = shiftNum = checkNum = 0;
			if (barcode == null || barcode.Length != 14)
			{
				return false;
			}
			return int.TryParse(barcode.Substring(0, 4), NumberStyles.None, CultureInfo.InvariantCulture, out shopNum)
				&& int.TryParse(barcode.Substring(4, 4), NumberStyles.None, CultureInfo.InvariantCulture, out cashNum)
				&& int.TryParse(barcode.Substring(8, 6), NumberStyles.None, CultureInfo.InvariantCulture, out checkNum);
		}
	}
}
