using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Запросы, передаваемые в центральную базу.
	/// </summary>
	public interface IBackRequestGateway
	{
		BackRequest CreateNew(int sareaID, int systemID);

		void Save(BackRequest request);
	}
}
