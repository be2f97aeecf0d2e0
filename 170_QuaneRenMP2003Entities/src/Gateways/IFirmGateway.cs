/*
 * Loads one firm record by its integer firm ID.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Фирмы.
	/// </summary>
	public interface IFirmGateway
	{
		Firm Load(int firmID);
	}
}
