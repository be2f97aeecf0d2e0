using System.Resources;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys
{
	/// <summary>
	/// Тексты ядра кассы по номерам (CashDeskSysStrings.resx).
	/// </summary>
	public static class CashDeskSysStrings
	{
		private static readonly ResourceManager resources =
			new ResourceManager("QuaneRen.MP2003.CashDesk.CashDeskSys.CashDeskSysStrings", typeof(CashDeskSysStrings).Assembly);

		public static string GetString(int id)
		{
			string text = resources.GetString(id.ToString());
			return text ?? id.ToString();
		}
	}
}
