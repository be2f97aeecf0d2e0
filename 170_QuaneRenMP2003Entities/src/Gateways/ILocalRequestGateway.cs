using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Запросы в локальной базе.
	/// </summary>
	public interface ILocalRequestGateway
	{
		LocalRequest CreateNew(int sareaID, int systemID);

		void Save(LocalRequest request);
	}
}
