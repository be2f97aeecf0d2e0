using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Артикулы кассы (ART) по коду.
	/// </summary>
	public interface IArticleGateway
	{
		/// <summary>
		/// Артикул с кодом artCode вместе с его упаковками; null, если его нет.
		/// </summary>
		Article LoadFullArticle(int artCode);
	}
}
