/*
 * Looks up article packs, either all packs of one article or one pack by its own ID.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Упаковки товаров.
	/// </summary>
	public interface IPackGateway
	{
		Pack[] LoadByArtId(int artId);

		Pack LoadById(int packId);
	}
}
