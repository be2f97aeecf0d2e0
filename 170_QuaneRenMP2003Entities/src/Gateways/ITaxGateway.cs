/*
 * Loads the taxes of one tax group as an array.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Налоги.
	/// </summary>
	public interface ITaxGateway
	{
		Tax[] LoadByGroupID(int taxGroupID);
	}
}
