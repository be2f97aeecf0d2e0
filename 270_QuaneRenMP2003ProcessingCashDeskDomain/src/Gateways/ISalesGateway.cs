using QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Продажи кассы (SALES): напечатанные документы.
	/// </summary>
	public partial interface ISalesGateway
	{
		/// <summary>
		/// Записывает строки документа в продажи смены документа.
		/// </summary>
		void Save(DocumentForPrint document);
	}
}
