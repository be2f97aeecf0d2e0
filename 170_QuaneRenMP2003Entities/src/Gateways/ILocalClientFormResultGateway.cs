using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Анкеты клиентов в локальной базе.
	/// </summary>
	public interface ILocalClientFormResultGateway
	{
		LocalClientFormResult CreateNew(int sareaID, int systemID);

		void Save(LocalClientFormResult clientFormResult);
	}
}
