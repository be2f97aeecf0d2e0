namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Догружает упаковки товара по требованию.
	/// </summary>
	public interface IArticleLoader
	{
		Pack[] GetPacks(Article article);
	}
}
