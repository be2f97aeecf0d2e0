/*
 * Loads all prices of a pack by its ID, or a pack's price at one level.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Цены упаковок.
	/// </summary>
	public interface IPackPrcGareway
	{
		PackPrc[] Load(int packID);

		PackPrc Load(Pack pack, PrcLevel priceLevel);
	}
}
