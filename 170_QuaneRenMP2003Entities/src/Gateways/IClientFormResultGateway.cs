using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Результаты анкет, передаваемые на сервер.
	/// </summary>
	public interface IClientFormResultGateway
	{
		ClientFormResult CreateNew(int sareaID, int systemID);

		void Save(ClientFormResult clientFormResult);
	}
}
