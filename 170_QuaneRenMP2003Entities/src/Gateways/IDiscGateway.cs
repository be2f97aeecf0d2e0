/*
 * Loads one discount record by its integer discount ID.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Скидки.
	/// </summary>
	public interface IDiscGateway
	{
		Disc Load(int discID);
	}
}
