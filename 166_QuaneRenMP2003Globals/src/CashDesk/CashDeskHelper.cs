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
	}
}
