using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Клиенты (CLNT) в локальной базе.
	/// </summary>
	public interface IClientGateway
	{
		Client LoadByID(int clientID);

		Client[] LoadTop(int count);

		Client[] LoadTop(string clientName, int count);
	}
}
