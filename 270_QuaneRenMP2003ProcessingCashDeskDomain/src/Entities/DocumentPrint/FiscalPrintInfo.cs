using System;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint
{
	/// <summary>
	/// Что регистратор сказал о напечатанном фискальном чеке: его номер и время печати.
	/// </summary>
	[Serializable]
	public class FiscalPrintInfo
	{
		public FiscalPrintInfo(string fiscalNumber, DateTime timePrint)
		{
			FiscalNumber = fiscalNumber ?? string.Empty;
			TimePrint = timePrint;
		}

		public string FiscalNumber { get; private set; }

		public DateTime TimePrint { get; private set; }
	}

	public partial class DocumentForPrint
	{
		/// <summary>Фискальные данные напечатанного документа (не напечатан или не фискальный - null).</summary>
		public FiscalPrintInfo FiscalPrintInfo { get; set; }
	}
}
