/*
 * Loads currencies, either one by its ID or all of them at once.
 */
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Валюты.
	/// </summary>
	public interface ICurrencyGateway
	{
		Currency LoadByID(int ID);

		Currency[] LoadAll();
	}
}
