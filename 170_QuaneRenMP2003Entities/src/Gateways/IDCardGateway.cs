/*
 * Loads discount cards by string ID or by code, or all cards of one client.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Дисконтные карты.
	/// </summary>
	public interface IDCardGateway
	{
		DCard LoadByID(string ID);

		DCard LoadByCode(string code);

		DCard[] LoadByClientID(int clientID);
	}
}
